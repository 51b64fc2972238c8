/*
 * Shows an end-of-chapter loading overlay that survives scene changes, types a closing story line,
 * then can load the next scene asynchronously. ShowLoading fades the canvas group in, types the
 * text and raises OnLoadStart. With isAutoLoad set it continues into LoadScene, which raises
 * OnLoading, waits for the load and raises OnLoadEnd. Teardown then goes one of two ways: an
 * interstitial ad is shown and OnAdsRemoveHandler removes the overlay when the ad closes, or
 * RemoveLoading fades the overlay out and destroys it. Both paths restore the listener volume from
 * the saved audio setting and raise OnRemoved.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;

public class Loading2 : MonoBehaviour {
    /// <summary>
    /// Set in Awake to the most recent instance and not cleared on destroy.
    /// </summary>
    public static Loading2 Instance = null;

    public CanvasGroup group;
    public float delay = 0;
    private float storyTime = 0;

    public string nextScene;
    private string musicPath;

    private string story;
    private string titleText;

    public Text text0;
    public Text text1;
    public Text text2;
    public Text text3;
    public Text text4;
    public Text title;

    public float tweenTime = 0.5f;
    public bool isAutoLoad = false;

    /// <summary>
    /// Non-null only while LoadScene waits on the load; Update uses this to tell loading apart from
    /// loaded.
    /// </summary>
    AsyncOperation m_ao = null;

    public event System.Action OnLoadStart;
    public event System.Action OnLoading;
    public event System.Action OnLoadEnd;
    public event System.Action OnRemoved;

    public AsyncOperation asyncOperation
    {
        get
        {
            return m_ao;
        }
    }

    void Awake()
    {
        Instance = this;
        // Keeps the overlay alive across the scene switch so it can cover the new scene until it
        // is removed.
        DontDestroyOnLoad(gameObject);
    }

    public IEnumerator ShowLoading()
    {
        yield return new WaitForSeconds(delay);

        AudioManager.Instance.StopBgMusic();
        AudioManager.Instance.PlayMusic("End/end", 1f, false, false, true);
        // Overrides any inspector value, so this path always loads MapPage.
        nextScene = "MapPage";
        yield return group.DOFade(1, tweenTime).WaitForCompletion();

        AudioManager.Instance.PlayMusic("UI/Type", 1f, true, false, true);
        // Typing takes 9.2 seconds, and the looping typing sound is stopped in the completion
        // callback.
        text1.DOText("What will Chloe do? Will she continue to date the hip-hop boy or will she let him go? Stay tuned for our next game!", 9.2f, true, ScrambleMode.None, null).OnComplete(() =>
        {
            AudioManager.Instance.StopMusicByPath("UI/Type");
            if (OnLoadStart != null)
            {
                OnLoadStart();
            }

            if (isAutoLoad)
            {
                StartCoroutine(LoadScene());
            }
        });
    }

    public IEnumerator LoadScene()
    {
        Messenger.Cleanup();

        if (OnLoading != null)
        {
            OnLoading();
        }

        m_ao = SceneManager.LoadSceneAsync(nextScene);

        // Polls once per frame until the async load finishes.
        while (!m_ao.isDone)
        {
            yield return 0;
        }

        m_ao = null;

        if (OnLoadEnd != null)
        {
            OnLoadEnd();
        }

        if (isAutoLoad)
        {
            GlobalBlackPopUp.Show(false);
            // The ad is attempted only when returning to MapPage, with the returnMap flag set and
            // ads not removed by purchase. If ShowAd returns false, the overlay is removed at
            // once.
            if (nextScene.Equals("MapPage") && UnlockManager.returnMap && !PluginManager.Instance.IsAdRemovedByIAP && PluginManager.Instance.adsPlugin.ShowAd((int)AdType.Interstitial_floater_Return_MainMemu))
            {
                PluginManager.Instance.OnAdsWillRemoveHandler += OnAdsRemoveHandler;
            }
            else
            {
                GlobalBlackPopUp.Remove();
                StartCoroutine(RemoveLoading());
            }
        }
    }

    void OnAdsRemoveHandler(AdType type)
    {
        if (type == AdType.Interstitial_floater_Return_MainMemu)
        {
            PluginManager.Instance.OnAdsWillRemoveHandler -= OnAdsRemoveHandler;
            // Getter and target both read the saved audio setting (default 1), so this sets
            // AudioListener.volume to that value over tweenTime.
            DOTween.To(() => PlayerPrefs.GetInt("audio", 1), x => AudioListener.volume = x, PlayerPrefs.GetInt("audio", 1), tweenTime);
            if (gameObject)
            {
                Destroy(gameObject);
            }

            if (OnRemoved != null)
            {
                OnRemoved();
                // Cleared after firing so the handlers run once on this path.
                OnRemoved = null;
            }
            GlobalBlackPopUp.Remove();
        }
    }

    public IEnumerator RemoveLoading()
    {

        title.DOFade(0, tweenTime);
        text1.DOFade(0, tweenTime);
        text2.DOFade(0, tweenTime);
        text3.DOFade(0, tweenTime);
        text4.DOFade(0, tweenTime);
        // The group fade starts 0.2 s after the text fades begin, and the object is destroyed only
        // once that fade completes.
        yield return group.DOFade(0, tweenTime).SetDelay(0.2f).WaitForCompletion();
        DOTween.To(() => PlayerPrefs.GetInt("audio", 1), x => AudioListener.volume = x, PlayerPrefs.GetInt("audio", 1), tweenTime);
        Destroy(gameObject);
        if (OnRemoved != null)
        {
            OnRemoved();
        }
    }

    /// <summary>
    /// Once the named scene is loaded, a true isIap destroys this object at once.
    /// </summary>
    void Update()
    {
        if (m_ao != null)
        {
            print("Loading scene ..." + m_ao.progress);
        }
        else
        {
            if (!string.IsNullOrEmpty(nextScene) && SceneManager.GetActiveScene().name == nextScene)
            {
                if (PluginManager.Instance.isIap)
                {
                    Destroy(gameObject);
                }
            }
        }
    }
}
