/*
 * Boots the app. Start sets the frame rate, turns off multi-touch, fills UnlockManager's purchase
 * ids from the inspector fields for the running store, initialises UnlockManager and then sets up
 * audio. Once a network-check callback arrives, EnterHome waits 4.9 s and shows HomePage through
 * GlobalLoading. AnimateScale starts pulsing the launch image after the same 4.9 s.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using DG.Tweening;

public class LaunchPageManager : MonoBehaviour
{

    public Transform launch;

    [Header("ios iap id")]
    public string ios_full_version = string.Empty;
    public string ios_all_content = string.Empty;
    public string ios_all_level = string.Empty;
    public string ios_no_ads = string.Empty;

    [Header("google play iap id")]
    public string gp_full_version = string.Empty;
    public string gp_all_content = string.Empty;
    public string gp_all_level = string.Empty;
    public string gp_no_ads = string.Empty;

    [Header("amazon iap id")]
    public string amazon_full_version = string.Empty;
    public string amazon_all_content = string.Empty;
    public string amazon_all_level = string.Empty;
    public string amazon_no_ads = string.Empty;

    [Header("Other")]
    [Range(0.1f, 1)]
    public float bgVolume = 1;
    // Use this for initialization
    IEnumerator Start()
    {
        Application.targetFrameRate = 60;
        Input.multiTouchEnabled = false;

        UnlockManager.full_version = this.ios_full_version.Trim();
        UnlockManager.all_content = this.ios_all_content.Trim();
        UnlockManager.all_level = this.ios_all_level.Trim();
        UnlockManager.no_ads = this.ios_no_ads.Trim();
        // Init runs with the iOS ids; on Android the branch below overwrites the static ids only
        // after this call.
        UnlockManager.instance.Init();

        if (Application.platform == RuntimePlatform.Android)
        {
            AndroidJavaClass IapManagerAndroid = AndroidHelper.getIapManagerAndroidObject();
            // Any platformCode other than 32 falls through to the second set of ids.
            int platformCode = IapManagerAndroid.GetStatic<int>("platformCode");
            if (platformCode == 32) // google play
            {
                UnlockManager.full_version = this.gp_full_version.Trim();
                UnlockManager.all_content = this.gp_all_content.Trim();
                UnlockManager.all_level = this.gp_all_level.Trim();
                UnlockManager.no_ads = this.gp_no_ads.Trim();
						
            }
            else // amazon
            {
                UnlockManager.full_version = this.amazon_full_version.Trim();
                UnlockManager.all_content = this.amazon_all_content.Trim();
                UnlockManager.all_level = this.amazon_all_level.Trim();
                UnlockManager.no_ads = this.amazon_no_ads.Trim();
            }
        }

        yield return new WaitForSeconds(0.12f);
        // The saved int "audio" defaults to 1, so a fresh install plays at full volume and a
        // stored 0 mutes every sound.
        AudioListener.volume = PlayerPrefs.GetInt("audio", 1);
        AudioManager.Instance.bgMusicVolume = bgVolume;
        AudioManager.Instance.searchPath = "HUGS1006/";
        if (UnlockManager.instance.GetUnlockAllContent())
        {
        }

        StartCoroutine(AnimateScale());

        // The callback's message is never read; its arrival alone starts the countdown to the home
        // page.
        PluginManager.Instance.AddNetworkCheckCallBack((msg) =>
        {
            StartCoroutine(EnterHome());
        });
    }

    IEnumerator EnterHome()
    {
        yield return new WaitForSeconds(4.9f);
        GlobalLoading.Show("HomePage");
    }

    IEnumerator AnimateScale()
    {
        yield return new WaitForSeconds(4.9f);
        // Scales the launch image to 1.1 over one second and back, looping without end.
        launch.DOScale(1.1f, 1).SetLoops(-1, LoopType.Yoyo);
    }
}
