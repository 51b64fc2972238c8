/*
 * Moves to another scene behind a fading mask. The loader persists across the load, fades the mask
 * in, loads the scene and puts up the black cover, then either shows an interstitial ad or fades
 * out at once. Both endings destroy the loader, run onRemoved once, remove the cover and call
 * SendEnterGame. With an ad, these steps wait for the ad's removal event.
 */
using UnityEngine;
using System.Collections;
using System;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.SceneManagement;

public class GlobalLoading : MonoBehaviour
{
    public static GlobalLoading Instance;

    public Image mask;

    public string nextScene;

    public Action onRemoved;

    public bool isShowAd = false;

    void Awake()
    {
        Instance = this;
    }

    IEnumerator Start()
    {
        // The loader is kept alive so the coroutine survives when the scene it loads replaces the
        // current one.
        DontDestroyOnLoad(gameObject);
        Messenger.Cleanup();
        mask.color = new Color(0, 0, 0, 0);
        yield return mask.DOFade(1, 0.3f).WaitForCompletion();
        yield return SceneManager.LoadSceneAsync(nextScene);
        GlobalBlackPopUp.Show();
        if (isShowAd)
        {
            if (!PluginManager.Instance.IsAdRemovedByIAP && PluginManager.Instance.adsPlugin.ShowAd((int)AdType.Interstitial))
            {
                // Teardown moves to OnAdRemoved, and the mask is not faded out on this path.
                PluginManager.Instance.OnAdsWillRemoveHandler += OnAdRemoved;
            }
            else
            {
                GlobalBlackPopUp.Remove();
                yield return mask.DOFade(0, 0.4f).WaitForCompletion();
                MyGlobalManager.Instance.SendEnterGame();
                if (gameObject)
                {
                    // Destroy takes effect at the end of the frame, so the lines after it still
                    // run.
                    Destroy(gameObject);
                }
                if (onRemoved != null)
                {
                    onRemoved();
                    onRemoved = null;
                }
            }
        }
        else
        {
            GlobalBlackPopUp.Remove();
            yield return mask.DOFade(0, 0.4f).WaitForCompletion();
            MyGlobalManager.Instance.SendEnterGame();
            if (gameObject)
            {
                Destroy(gameObject);
            }
            if (onRemoved != null)
            {
                onRemoved();
                onRemoved = null;
            }
        }
    }

    void OnAdRemoved(AdType type)
    {
        // Only an interstitial removal ends the wait; other ad types leave the subscription in
        // place.
        if (type == AdType.Interstitial)
        {
            PluginManager.Instance.OnAdsWillRemoveHandler -= OnAdRemoved;
            if (gameObject)
            {
                Destroy(gameObject);
            }
            if (onRemoved != null)
            {
                onRemoved();
                onRemoved = null;
            }
            GlobalBlackPopUp.Remove();
            MyGlobalManager.Instance.SendEnterGame();
        }
    }

    public static GlobalLoading Show(string nextScene, bool showAds = false)
    {
        // If a loader is already running, it is returned as is, and the new scene and ad flag are
        // ignored.
        if (Instance == null)
        {
            GlobalLoading globalLoding = GameObject.Instantiate<GlobalLoading>(Resources.Load<GlobalLoading>("HUGS1006/GlobalLoading"));
            globalLoding.nextScene = nextScene;
            globalLoding.isShowAd = showAds;
            return globalLoding;
        }
        return Instance;
    }
}
