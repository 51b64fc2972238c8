/*
 * Runs a loading overlay that survives scene changes: it fades in while muting audio, loads
 * nextScene asynchronously, then either fades out and destroys itself or, on the map or home page,
 * hands its removal to an interstitial ad callback. Callers set delay, nextScene and isAutoLoad
 * before starting ShowLoading, which chains into LoadScene and RemoveLoading when isAutoLoad is
 * set. Subscribers hear OnLoadStart after the fade-in, OnLoading before the load and OnLoadEnd
 * after it. OnRemoved fires once the overlay is gone, and Instance points at the latest overlay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.SceneManagement;

public class Loading3: MonoBehaviour
{
    public static Loading3 Instance;

    public float tweenTime = 0.5f;
    public CanvasGroup group;
    public Image bg;

    /// <summary>
    /// Yields until the download finishes, then wraps the whole texture in a sprite pivoted at its
    /// centre; callBack, if given, runs after that.
    /// </summary>
    private IEnumerator LoadTexture(string url, Image sr, Action callBack = null)
    {
        WWW www = new WWW(url);
        yield return www;
        if (www.isDone)
        {
            Texture2D tex = www.textureNonReadable;
            tex.wrapMode = TextureWrapMode.Clamp;
            sr.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.one * 0.5f);
        }
        if (callBack != null)
        {
            callBack.Invoke();
        }
        www.Dispose();
    }

    void Awake()
    {
        Instance = this;
        // Kept across loads so the overlay, and coroutines started on it, outlive the LoadingPage
        // scene that LoadSceneAsync replaces.
        DontDestroyOnLoad(gameObject);
        StartCoroutine(LoadTexture(ResManager.streamingAssetPath + "HUGS1006/comm/loadingbg.png", bg));
    }

    public float delay;
    public string nextScene;
    public bool isAutoLoad;

    public event Action OnLoadStart;

    public IEnumerator ShowLoading()
    {
        // Hidden first so nothing shows during the delay; the volume fade to 0 runs alongside the
        // overlay fade-in, both over tweenTime.
        group.alpha = 0;
        yield return new WaitForSeconds(delay);

        DOTween.To(() => AudioListener.volume, x => AudioListener.volume = x, 0, tweenTime);
        yield return group.DOFade(1, tweenTime).WaitForCompletion();
        if (OnLoadStart != null)
        {
            OnLoadStart();
        }
        if (isAutoLoad)
        {
            StartCoroutine(LoadScene());
        }
    }

    //异步加载
    AsyncOperation m_ao;
    public AsyncOperation asyncOperation { get { return m_ao; } }

    public event Action OnLoading;

    public event Action OnLoadEnd;

    public event Action OnRemoved;

    public IEnumerator LoadScene()
    {
        // Messenger listeners are cleared before the old scene goes away.
        Messenger.Cleanup();
        if (OnLoading != null)
        {
            OnLoading();
        }

        m_ao = SceneManager.LoadSceneAsync(nextScene);//实例化AsyncOperation并赋值异步加载的场景
        while (!m_ao.isDone)
        {
            yield return 0;
        }
        // Cleared so Update stops logging progress; now that nextScene is the active scene, Update
        // may destroy the overlay when isIap is true.
        m_ao = null;
        if (OnLoadEnd != null)
        {
            OnLoadEnd();
        }
        if (isAutoLoad)
        {
            GlobalBlackPopUp.Show(false, null);
            // An interstitial is tried only on HomePage, or on MapPage with returnMap set; if
            // ShowAd reports success the overlay stays up and OnAdsRemoveHandler removes it later
            // instead of RemoveLoading.
            if ((nextScene.Equals("MapPage") && UnlockManager.returnMap) || nextScene.Equals("HomePage"))
            {
                if (!PluginManager.Instance.IsAdRemovedByIAP && PluginManager.Instance.adsPlugin.ShowAd((int)AdType.Interstitial))
                {
                    PluginManager.Instance.OnAdsWillRemoveHandler += OnAdsRemoveHandler;
                    yield break;
                }
            }
            GlobalBlackPopUp.Remove();
            StartCoroutine(RemoveLoading());
        }
    }

    /// <summary>
    /// Unsubscribes on the first interstitial removal, sets the listener volume back to the saved
    /// audio pref and destroys the overlay at once without a fade; OnRemoved is cleared after
    /// firing so its subscribers run only once.
    /// </summary>
    void OnAdsRemoveHandler(AdType type)
    {
		
        if (type == AdType.Interstitial)
        {
            PluginManager.Instance.OnAdsWillRemoveHandler -= OnAdsRemoveHandler;
            DOTween.To(() => PlayerPrefs.GetInt("audio", 1), x => AudioListener.volume = x, PlayerPrefs.GetInt("audio", 1), tweenTime);
            if (gameObject)
            {
                Destroy(gameObject);
            }
            if (OnRemoved != null)
            {
                OnRemoved();
                OnRemoved = null;
            }
            GlobalBlackPopUp.Remove();
        }
    }

    public IEnumerator RemoveLoading()
    {
        // The fade-out starts 0.2 s late and completes before the volume returns to the saved pref
        // (0 or 1) and the overlay is destroyed.
        yield return group.DOFade(0, tweenTime).SetDelay(0.2f).WaitForCompletion();
        DOTween.To(() => PlayerPrefs.GetInt("audio", 1), x => AudioListener.volume = x, PlayerPrefs.GetInt("audio", 1), tweenTime);
        Destroy(gameObject);
        if (OnRemoved != null)
        {
            OnRemoved();
        }
    }
	
    void Update()
    {
        if (m_ao != null)
        {
            //m_ao.progress为场景加载的进度
            print("Loading scene ..."+m_ao.progress);
        }
		else if(!string.IsNullOrEmpty(nextScene) && PluginManager.Instance.isIap && SceneManager.GetActiveScene().name == nextScene)
        {
			Destroy(gameObject);
        }
    }


}
