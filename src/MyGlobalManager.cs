/*
 * Keeps one persistent object that sets the frame rate and multi-touch, shows an interstitial ad
 * when the app returns to the foreground, and counts open full-screen ads. Ad show and remove
 * events from PluginManager move a counter. While the counter is above zero and a short delay has
 * passed, a screen tap forces the ad closed and restores time scale and audio. SendEnterGame is
 * the hook GlobalLoading calls after a scene loads.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

public class MyGlobalManager : MonoBehaviour
{
    static MyGlobalManager m_instance;

    public static MyGlobalManager Instance
    {
        get
        {
            // With no instance, a new object is made. AddComponent runs Awake, which stores the
            // new component as m_instance.
            if (m_instance == null)
            {
                GameObject go = new GameObject("[GlobalManager]");
                return go.AddComponent<MyGlobalManager>();
            }
            return m_instance;
        }
    }

    [HideInInspector]
    public int frameRate = 60;
    public bool multiTouchEnabled = false;

    public UnityEvent onAppResume;

    private int _ads;

    private float _canClickTime;

    void Awake()
    {
        if (m_instance)
        {
            // A second copy destroys itself, so copies placed in later scenes never replace the
            // first.
            Destroy(gameObject);
            return;
        }
        gameObject.name = "[GlobalManager]";
        m_instance = this;
        DontDestroyOnLoad(gameObject);
        Application.targetFrameRate = frameRate;
        Input.multiTouchEnabled = multiTouchEnabled;
    }


    // Use this for initialization
    void Start()
    {
        PluginManager.Instance.OnAdsWillRemoveHandler += OnAdsRemoveHandler;
        PluginManager.Instance.OnAdsShowHandler += OnAdsShowHandler;
    }

    void OnApplicationWillEnterForeground()
    {
        if (onAppResume != null)
        {
            onAppResume.Invoke();
        }
        if (!PluginManager.Instance.IsAdRemovedByIAP)
        {
            // The test buildIndex > showBannerSceneIdx - 1 means the index is at least
            // showBannerSceneIdx. With a value of 3, scenes 3 and up qualify.
            if (SceneManager.GetActiveScene().buildIndex > PluginManager.Instance.showBannerSceneIdx - 1)
            {
                if (!PluginManager.Instance.isIap && !PluginManager.Instance.CheckScreenAdIsShowed())
                {
                    Debug.Log("OnApplicationWillEnterForeground: will show interstitial.");
                    GlobalBlackPopUp.ShowLoading(() =>
                    {
                        // If no interstitial can be shown, the loading cover comes down at once.
                        // Otherwise OnAdsRemoveHandler removes it when the ad closes.
                        if (!PluginManager.Instance.adsPlugin.ShowAd((int)AdType.Interstitial))
                        {
                            GlobalBlackPopUp.Remove();
                        }
                    });
                }
            }
        }
    }

    void OnAdsShowHandler(AdType type)
    {
        if (type == AdType.Interstitial || type == AdType.CrossPromotion)
        {
            _ads++;
            // Each ad shown restarts the delay before a tap may close ads.
            _canClickTime = 3f;
            print("Ads>>" + _ads);
        }
    }

    void OnAdsRemoveHandler(AdType type)
    {
        if (type == AdType.Interstitial || type == AdType.CrossPromotion)
        {
            _ads--;
            print("Ads>>" + _ads);
            GlobalBlackPopUp.Remove();
        }
    }

    // Update is called once per frame
    void Update()
    {
        // The delay falls by 0.01 per frame, not per second: 3 takes 300 frames, which is five
        // seconds at 60 fps.
        _canClickTime -= 0.01f;
        if (_canClickTime < 0 && _ads > 0 && Input.GetMouseButtonDown(0))
        {
            print("Ads>> click");
            PluginManager.Instance.OnInterstitialRewardAction = null;
            // Sends a collapse message to PluginManager, then zeroes the count, sets the time
            // scale back to 1 and unpauses audio.
            PluginManager.Instance.SendMessage("OnAdsCollapsed", "{\"ad_type\":\"2722\"}");
            _ads = 0;
            Time.timeScale = 1;
            AudioListener.pause = false;
        }
    }

    /// <summary>
    /// Calls sendEnterGame on the native current activity, through the Android Java bridge, which
    /// only Android has.
    /// </summary>
    public void SendEnterGame()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            // The using blocks release the Java references when the call ends.
            using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    jo.Call("sendEnterGame");
                }
            }
        }
    }
}
