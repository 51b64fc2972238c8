// Stand-in for the ad, store and analytics SDK (PluginManager, AdType, ModuleManager, AndroidHelper):
// not the SDK and no ad or billing service, a plain stand-in that lets the game run. Ads are always
// ready and close themselves a few seconds of game time after they open. The store answers unpaid:
// only a test's own call to MarkPaid makes a product bought.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public enum AdType
{
    Interstitial = 1,
    CrossPromotion = 2,
    Interstitial_floater_Return_MainMemu = 3,
    RewardVideo = 4
}

public class AdsPlugin
{
    readonly PluginManager m_manager;
    internal AdsPlugin(PluginManager manager) { m_manager = manager; }

    /// <summary>Always ready: the ad opens and true comes back.</summary>
    public bool ShowAd(int type)
    {
        m_manager.Open((AdType)type, null);
        return true;
    }
}

public class InternalSDK
{
    public void popAlertDialog(string message) { Engine.Log("alert: " + message); }
}

public class PluginManager : MonoBehaviour
{
    /// <summary>How long an ad stays open, in game seconds: a reward video plays shorter.</summary>
    public const float AdSeconds = 6;
    public const float RewardVideoSeconds = 3;

    static PluginManager s_instance;

    public static PluginManager Instance
    {
        get
        {
            if (!s_instance)
            {
                var go = new GameObject("PluginManager");
                DontDestroyOnLoad(go);
                s_instance = go.AddComponent<PluginManager>();
            }
            return s_instance;
        }
    }

    public AdsPlugin adsPlugin;
    public InternalSDK internalSDk = new InternalSDK();
    /// <summary>Ads on resume show from this build index up.</summary>
    public int showBannerSceneIdx = 1;
    /// <summary>True while a store request is under way.</summary>
    public bool isIap;
    public Action OnInterstitialRewardAction;

    public event Action<AdType> OnAdsShowHandler;
    public event Action<AdType> OnAdsWillRemoveHandler;
    public event Action<AdType> OnAdsRemoveHandler;
    public event Action<string, int, bool> OnAdsRewardHandler;
    public event Action<string> OnPurchaseSuccessEvent;
    public event Action<string[]> OnRestoreQuerySuccessEvent;
    public event Action OnStartIapEvent;
    public event Action OnEndIapEvent;

    readonly List<string> m_paid = new List<string>();
    AdType? m_open;
    Coroutine m_closing;

    PluginManager() { adsPlugin = new AdsPlugin(this); }

    public bool IsAdRemovedByIAP
    {
        get { return PlayerPrefs.GetInt("IsAdRemovedByIAP", 0) == 1; }
        set { PlayerPrefs.SetInt("IsAdRemovedByIAP", value ? 1 : 0); PlayerPrefs.Save(); }
    }

    /// <summary>For tests only: the store will answer that this product is paid for.</summary>
    public void MarkPaid(string productId) { m_paid.Add(productId); }

    public bool CheckScreenAdIsShowed() { return m_open.HasValue; }

    public void AddNetworkCheckCallBack(Action<string> callBack) { StartCoroutine(NextFrame(() => callBack("connected"))); }

    IEnumerator NextFrame(Action action)
    {
        yield return null;
        action();
    }

    internal void Open(AdType type, Action<string, int, bool> onStart)
    {
        m_open = type;
        Engine.Log("ad: show " + type);
        if (OnAdsShowHandler != null) OnAdsShowHandler(type);
        if (onStart != null) onStart("reward", 1, false);
        m_closing = StartCoroutine(CloseLater(type));
    }

    IEnumerator CloseLater(AdType type)
    {
        yield return new WaitForSeconds(type == AdType.RewardVideo ? RewardVideoSeconds : AdSeconds);
        if (type == AdType.RewardVideo && OnAdsRewardHandler != null) OnAdsRewardHandler("reward", 1, false);
        Close();
    }

    void Close()
    {
        if (!m_open.HasValue) return;
        var type = m_open.Value;
        m_open = null;
        if (m_closing != null) StopCoroutine(m_closing);
        Engine.Log("ad: close " + type);
        if (OnAdsWillRemoveHandler != null) OnAdsWillRemoveHandler(type);
        if (OnAdsRemoveHandler != null) OnAdsRemoveHandler(type);
    }

    /// <summary>Sent by the game to close the open ad at once.</summary>
    void OnAdsCollapsed(string json) { Close(); }

    /// <summary>A reward video: the callback as it starts, the reward, then the close.</summary>
    public void ShowRewardAdOrShowCrossIfRewardNotReady(Action<string, int, bool> callBack) { Open(AdType.RewardVideo, callBack); }

    public void PurchaseById(string productId)
    {
        isIap = true;
        if (OnStartIapEvent != null) OnStartIapEvent();
        if (m_paid.Contains(productId))
        {
            Engine.Log("store: bought " + productId);
            if (OnPurchaseSuccessEvent != null) OnPurchaseSuccessEvent(productId);
        }
        else Engine.Log("store: " + productId + " is not paid for");
        isIap = false;
        if (OnEndIapEvent != null) OnEndIapEvent();
    }

    public void RestoreAllPurchases()
    {
        Engine.Log("store: restored " + (m_paid.Count == 0 ? "nothing" : string.Join(", ", m_paid)));
        if (OnRestoreQuerySuccessEvent != null) OnRestoreQuerySuccessEvent(m_paid.ToArray());
    }

    public void QuitGame() { Application.Quit(); }
}

public class ModuleManager
{
    public static readonly ModuleManager Instance = new ModuleManager();
    public void EnterModule(string module, bool flag = true) { Engine.Log("module: " + module); }
}

public static class AndroidHelper
{
    /// <summary>The device's IAP class; its static platformCode tells the store (32: Google Play).</summary>
    public static AndroidJavaClass getIapManagerAndroidObject() { return new AndroidJavaClass("plugins.IapManagerAndroid"); }
}
