/*
 * Runs the in-app purchase shop pop-up. On start it subscribes to PluginManager purchase events,
 * skins its images from loadedSprite by path (the full store set or the ministore set), and grays
 * out products already owned. Button handlers start a purchase or a restore, or unlock directly in
 * the editor. Success events route by product id to the unlock methods, which save the unlock,
 * dispatch Messenger events and refresh the buttons. A video button can unlock through a rewarded
 * ad and a caller's callback, and OnDestroy drops every subscription.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class IapPopUp : BasePopUp
{
    public static IapPopUp Instance;

    /// <summary>
    /// All selects the full store with every product. Full_Level and Full_Decora select the
    /// ministore, which offers the full version plus one of levels or decoration.
    /// </summary>
    public enum IapShopType
    {
        All,
        Full_Level,
        Full_Decora
    }

    [Header("IAP Settings")]
    public IapShopType shopType;
    public Button btnFullVersion = null;
    public Button btnAllLevel = null;
    public Button btnDecoration = null;
    public Button btnNoAds = null;
    public Button btnRestore = null;
    public Button btnVideo;
    public Button btnStore;
    public Button btnClose;
    public Image bg;
    public Image store499;
    public Image discount;
    public Image star;
    public Image title;

    private string m_videoId;
    private string m_Alert = "The rewarding ads is not avaliable,please check your network settings & try again later.";

    /// <summary>
    /// Set by SetVideoUnlockCallback, run once after a video unlock, then cleared.
    /// </summary>
    System.Action callBack;

    void Awake()
    {
        // Awake points the static Instance at the newest pop-up.
        Instance = this;
    }

    protected override void OnStart()
    {
        base.OnStart();
        // These subscriptions last until OnDestroy, which calls RemoveIapListener so the plugin
        // stops calling into this pop-up.
        AddIapListener();

        if (star)
        {
            star.sprite = loadedSprite["HUGS1006/comm/store/StoreStar.png"];
        }
        btnClose.GetComponent<Image>().sprite = loadedSprite["HUGS1006/comm/store/BtnClose.png"];
        // For the ministore skin, the shared images and the buttons it shows come from the
        // ministore folder. Only one of decoration or levels gets a sprite, because InitBtns hides
        // the other.
        if (shopType != IapShopType.All)
        {
            if (bg)
            {
                bg.sprite = loadedSprite["HUGS1006/comm/ministore/StoreBg.png"];
            }
            if (title)
            {
                title.sprite = loadedSprite["HUGS1006/comm/ministore/StoreTitle.png"];
            }
            if (store499)
            {
                store499.sprite = loadedSprite["HUGS1006/comm/ministore/Store499.png"];
            }
            if (discount)
            {
                discount.sprite = loadedSprite["HUGS1006/comm/ministore/StoreDiscount.png"];
            }
            btnFullVersion.GetComponent<Image>().sprite = loadedSprite["HUGS1006/comm/ministore/BtnFullversion.png"];
            btnStore.GetComponent<Image>().sprite = loadedSprite["HUGS1006/comm/ministore/BtnStore.png"];
            btnVideo.GetComponent<Image>().sprite = loadedSprite["HUGS1006/comm/ministore/BtnVideo.png"];
            if (shopType == IapShopType.Full_Decora)
            {
                btnDecoration.GetComponent<Image>().sprite = loadedSprite["HUGS1006/comm/ministore/BtnDecoration.png"];
            }
            else
            {
                btnAllLevel.GetComponent<Image>().sprite = loadedSprite["HUGS1006/comm/ministore/BtnLevels.png"];
            }
        }
        else
        {
            // For the full store skin, all five product buttons and the shared images come from
            // the store folder.
            if (bg)
            {
                bg.sprite = loadedSprite["HUGS1006/comm/store/StoreBg.png"];
            }
            if (title)
            {
                title.sprite = loadedSprite["HUGS1006/comm/store/StoreTitle.png"];
            }
            if (store499)
            {
                store499.sprite = loadedSprite["HUGS1006/comm/store/Store499.png"];
            }
            if (discount)
            {
                discount.sprite = loadedSprite["HUGS1006/comm/store/StoreDiscount.png"];
            }
            btnFullVersion.GetComponent<Image>().sprite = loadedSprite["HUGS1006/comm/store/BtnFullversion.png"];
            btnAllLevel.GetComponent<Image>().sprite = loadedSprite["HUGS1006/comm/store/BtnLevels.png"];
            btnDecoration.GetComponent<Image>().sprite = loadedSprite["HUGS1006/comm/store/BtnDecoration.png"];
            btnNoAds.GetComponent<Image>().sprite = loadedSprite["HUGS1006/comm/store/BtnNoads.png"];
            btnRestore.GetComponent<Image>().sprite = loadedSprite["HUGS1006/comm/store/BtnRestore.png"];
        }
        InitBtns();
    }

    /// <summary>
    /// Only disables and grays buttons and never re-enables them, so it can be called again after
    /// each unlock to reflect new ownership. Owning the full version grays its button, stops its
    /// tweens, and grays the price and discount images.
    /// </summary>
    private void InitBtns()
    {
        bool fullVersion = UnlockManager.instance.GetUnlockFullVersion();
        if (fullVersion)
        {
            btnFullVersion.enabled = false;
            btnFullVersion.GetComponent<Image>().color = Color.gray;
            btnFullVersion.transform.DOKill();
            store499.color = Color.gray;
            discount.color = Color.gray;
        }

        if (shopType == IapShopType.All)
        {
            // In the full store, each product is grayed when either it or the full version is
            // owned. For example, owning only no ads grays just btnNoAds.
            if (fullVersion || UnlockManager.instance.GetUnlockAllLevel())
            {
                btnAllLevel.enabled = false;
                btnAllLevel.GetComponent<Image>().color = Color.gray;
            }
            if (fullVersion || UnlockManager.instance.GetUnlockAllContent())
            {
                btnDecoration.enabled = false;
                btnDecoration.GetComponent<Image>().color = Color.gray;
            }
            if (fullVersion || PluginManager.Instance.IsAdRemovedByIAP)
            {
                btnNoAds.enabled = false;
                btnNoAds.GetComponent<Image>().color = Color.gray;
            }
        }
        else if (shopType == IapShopType.Full_Decora)
        {
            // The ministore hides the product it does not sell: Full_Decora hides levels and
            // Full_Level hides decoration.
            btnAllLevel.gameObject.SetActive(false);
        }
        else if (shopType == IapShopType.Full_Level)
        {
            btnDecoration.gameObject.SetActive(false);
        }
    }

    #region IAP Part
    /// <summary>
    /// 解锁完整版
    /// </summary>
    public void OnClickGetFullVersion()
    {
        if (enabled)
        {
            if (Application.isEditor)
            {
                // In the editor no store call is made and the unlock runs at once; the same holds
                // for the other product buttons.
                UnlockedFullVersion();
                return;
            }
            if (!UnlockManager.instance.GetUnlockFullVersion()) //判断该商品是否已购买： 没有购买
            {
                // The unlock happens later, in OnPurchaseSuccess, when the plugin reports this
                // product id.
                PluginManager.Instance.PurchaseById(UnlockManager.full_version);
            }
            else //判断该商品是否已购买： 已经购买
            {
                PluginManager.Instance.internalSDk.popAlertDialog("You've already purchased all items.");
            }
        }
    }

    /// <summary>
    /// 解锁全部内容
    /// </summary>
    public void OnClickGetAllContent()
    {
        if (enabled)
        {
            if (Application.isEditor)
            {
                UnlockAllContent();
                return;
            }
            // Owning the full version blocks this purchase with an alert, as it does for levels
            // and no ads.
            if (UnlockManager.instance.GetUnlockFullVersion())  //完整版已经解锁了
            {
                PluginManager.Instance.internalSDk.popAlertDialog("You've already purchased all items.");
            }
            else if (!UnlockManager.instance.GetUnlockAllContent()) //判断该商品是否已购买： 没有购买
            {
                PluginManager.Instance.PurchaseById(UnlockManager.all_content);
            }
            else //判断该商品是否已购买： 已经购买
            {
                PluginManager.Instance.internalSDk.popAlertDialog("You've already purchased this item.");
            }
        }
    }

    /// <summary>
    /// 解锁全部关卡
    /// </summary>
    public void OnClickGetAllLevel()
    {
        if (enabled)
        {
            if (Application.isEditor)
            {
                UnlockAllLevel();
                return;
            }
            if (UnlockManager.instance.GetUnlockFullVersion())  //完整版已经解锁了
            {
                PluginManager.Instance.internalSDk.popAlertDialog("You've already purchased all items.");
            }
            else if (!UnlockManager.instance.GetUnlockAllLevel()) //判断该商品是否已购买： 没有购买
            {
                PluginManager.Instance.PurchaseById(UnlockManager.all_level);
            }
            else //判断该商品是否已购买： 已经购买
            {
                PluginManager.Instance.internalSDk.popAlertDialog("You've already purchased this item.");
            }
        }
    }

    /// <summary>
    /// 移除广告
    /// </summary>
    public void OnClickGetNoAds()
    {
        if (enabled)
        {
            if (Application.isEditor)
            {
                UnlockNoAds();
                return;
            }
            if (UnlockManager.instance.GetUnlockFullVersion()) //完整版已经解锁了
            {
                PluginManager.Instance.internalSDk.popAlertDialog("You've already purchased all items.");
            }
            else if (!PluginManager.Instance.IsAdRemovedByIAP) //判断该商品是否已购买： 没有购买
            {
                PluginManager.Instance.PurchaseById(UnlockManager.no_ads);
            }
            else //判断该商品是否已购买： 已经购买
            {
                PluginManager.Instance.internalSDk.popAlertDialog("You've already purchased this item.");
            }
        }
    }

    /// <summary>
    /// 恢复购买
    /// </summary>
    public void OnClickRestore()
    {
        if (enabled)
        {
            if (UnlockManager.instance.GetUnlockFullVersion()) //完整版已经解锁了
            {
                PluginManager.Instance.internalSDk.popAlertDialog("You've already purchased all items.");
            }
            else
            {
                // Restored ids arrive through OnRestoreQuerySuccess, which applies the matching
                // unlocks.
                PluginManager.Instance.RestoreAllPurchases();
            }
        }
    }
    #endregion

    #region Video
    /// <summary>
    /// 视频解锁
    /// </summary>
    /// <param name="id"></param>
    public void SetVideoUnlockCallback(string id, System.Action callBack)
    {
        // Must be called before OnClickVideo, which does nothing while the id is null or empty.
        this.callBack = callBack;
        this.m_videoId = id;
    }

    public void OnClickVideo()
    {
        if (enabled && !string.IsNullOrEmpty(m_videoId))
        {
            if (Application.isEditor)
            {
                // In the editor the rewarded ad is skipped and the unlock runs at once.
                OnUnlocked();
                return;
            }
            // The listeners are added only when this callback reports isSkip as false. The unlock
            // then waits for OnAdsRewardHandler.
            PluginManager.Instance.ShowRewardAdOrShowCrossIfRewardNotReady((name, count, isSkip) =>
            {
                if (!isSkip)
                {
                    PluginManager.Instance.OnAdsRewardHandler += OnAdsRewardHandler;
                    PluginManager.Instance.OnAdsRemoveHandler += OnAdsRemovedHandler;
                }
            });
        }
    }

    private void OnAdsRewardHandler(string itemName, int amount, bool isSkipped)
    {
        // Both listeners are dropped first, so one ad unlocks at most once.
        RemoveAllVideoListeners();
        if (!isSkipped)
        {
            OnUnlocked();
        }
    }

    private void OnAdsRemovedHandler(AdType adType)
    {
        // An interstitial or cross promotion closing also ends the wait, without unlocking.
        if ((int)adType == (int)AdType.CrossPromotion || (int)adType == (int)AdType.Interstitial)
        {
            RemoveAllVideoListeners();
        }
    }

    private void RemoveAllVideoListeners()
    {
        // Removing a handler that was never added does nothing, so OnDestroy can call this whether
        // or not a video ran.
        PluginManager.Instance.OnAdsRewardHandler -= OnAdsRewardHandler;
        PluginManager.Instance.OnAdsRemoveHandler -= OnAdsRemovedHandler;
    }

    /// <summary>
    /// 解锁
    /// </summary>
    private void OnUnlocked()
    {
        // When onCloseEvent fires, the pop-up is destroyed and the caller's callback runs once and
        // is then cleared.
        onCloseEvent.AddListener(() =>
        {
            Destroy(gameObject);
            if (callBack != null)
            {
                callBack();
            }
            callBack = null;
        });
        Close();
    }
    #endregion

    #region Store
    /// <summary>
    /// 打开迷你商店
    /// </summary>
    public void OnClickStore()
    {
        if (enabled)
        {
            // Replaces this pop-up: after it closes and is destroyed, a new one is shown from the
            // IapPopUp resource.
            onCloseEvent.AddListener(() =>
            {
                Destroy(gameObject);
                BasePopUp.Show<IapPopUp>("IapPopUp");
            });
            Close();
        }
    }
    #endregion

    #region IAP Event
    private void AddIapListener()
    {
        PluginManager.Instance.OnPurchaseSuccessEvent += OnPurchaseSuccess;
        PluginManager.Instance.OnRestoreQuerySuccessEvent += OnRestoreQuerySuccess;
        PluginManager.Instance.OnStartIapEvent += OnProductRequestBegin;
        PluginManager.Instance.OnEndIapEvent += OnProductRequestEnd;
    }

    private void RemoveIapListener()
    {
        PluginManager.Instance.OnPurchaseSuccessEvent -= OnPurchaseSuccess;
        PluginManager.Instance.OnRestoreQuerySuccessEvent -= OnRestoreQuerySuccess;
        PluginManager.Instance.OnStartIapEvent -= OnProductRequestBegin;
        PluginManager.Instance.OnEndIapEvent -= OnProductRequestEnd;
    }

    private void OnPurchaseSuccess(string iapId)
    {
        // Ids that match none of the four products are ignored.
        if (iapId.Equals(UnlockManager.full_version))
        {
            UnlockedFullVersion();
        }
        else if (iapId.Equals(UnlockManager.all_content))
        {
            UnlockAllContent();
        }
        else if (iapId.Equals(UnlockManager.all_level))
        {
            UnlockAllLevel();
        }
        else if (iapId.Equals(UnlockManager.no_ads))
        {
            UnlockNoAds();
        }
    }

    private void OnPurchaseFailed(string iapId)
    {
    }

    private void OnPurchaseCancelled(string iapId)
    {
    }

    private void OnRestoreFailed(string iapId)
    {
    }

    private void OnRestoreQuerySuccess(string[] iapIds)
    {
        // A null or empty list unlocks nothing.
        if (iapIds != null && iapIds.Length > 0)
        {
            for (int i = 0; i < iapIds.Length; i++)
            {
                string iapId = iapIds[i];
                if (iapId.Equals(UnlockManager.full_version))
                {
                    UnlockedFullVersion();
                    // The full version covers every product, so the remaining ids are not
                    // examined.
                    break;
                }
                if (iapId.Equals(UnlockManager.all_content))
                {
                    UnlockAllContent();
                }
                else if (iapId.Equals(UnlockManager.all_level))
                {
                    UnlockAllLevel();
                }
                else if (iapId.Equals(UnlockManager.no_ads))
                {
                    UnlockNoAds();
                }
            }
        }
    }

    private void OnProductRequestBegin()
    {
        // Blocks input while a store request is in progress. OnProductRequestEnd takes the block
        // away.
        BlockLayer.Show("BlockLayer");
    }

    private void OnProductRequestEnd()
    {
        BlockLayer.Remove(0.5f);
    }

    private void OnProductsNotReady()
    {

    }
    #endregion

    #region Unlock Content
    private void UnlockedFullVersion()
    {
        // The save and events happen only the first time, so a repeated purchase or restore just
        // refreshes the buttons. The full version also sets the ad removal flag and dispatches
        // both the content and the level event.
        if (!UnlockManager.instance.GetUnlockFullVersion())
        {
            UnlockManager.instance.SaveUnlockFullVersion();
            PluginManager.Instance.IsAdRemovedByIAP = true;
            Messenger.DispatchEvent("event_unlock_content");
            Messenger.DispatchEvent("event_unlock_level");
        }
        InitBtns();
        // The ministore closes after a purchase, while the full store stays open with its buttons
        // grayed.
        if (shopType != IapShopType.All)
        {
            Close();
        }
    }

    private void UnlockAllContent()
    {
        if (!UnlockManager.instance.GetUnlockAllContent())
        {
            UnlockManager.instance.SaveUnlockAllContent();
            Messenger.DispatchEvent("event_unlock_content");
        }
        InitBtns();
        if (shopType != IapShopType.All)
        {
            Close();
        }
    }

    private void UnlockAllLevel()
    {
        if (!UnlockManager.instance.GetUnlockAllLevel())
        {
            UnlockManager.instance.SaveUnlockAllLevel();
            Messenger.DispatchEvent("event_unlock_level");
        }
        InitBtns();
        if (shopType != IapShopType.All)
        {
            Close();
        }
    }

    private void UnlockNoAds()
    {
        // Unlike the other unlocks, no ads neither checks a saved flag nor closes the ministore.
        PluginManager.Instance.IsAdRemovedByIAP = true;
        InitBtns();
    }
    #endregion
    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Drops the purchase and video subscriptions so the plugin no longer calls into this
        // destroyed pop-up.
        RemoveIapListener();
        RemoveAllVideoListeners();
    }
}
