/*
 * Tests in-app purchases and ads: paid and unpaid products, restore, the small per-level store
 * with its reward video, interstitials on resume, the level gate and the decoration lock. Store
 * opens the map, shows the named store prefab through BasePopUp.Show and gives it a second to
 * appear. PluginManager.MarkPaid marks a product id as paid before its button is tapped. Without
 * it, a purchase is refused and logs a line containing "is not paid for".
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StoreTests : GameTest
{
    IapPopUp Store(string prefab)
    {
        StartAtMap(1);
        Run("wait 2");
        var store = BasePopUp.Show<IapPopUp>(prefab);
        Run("wait 1");
        return store;
    }

    [Fact]
    public void APaidProductUnlocksItsContentAndGreysItsButtonAndRestoreReportsIt()
    {
        Store("IapPopUp");
        // Paying for all_level unlocks all levels and greys its button, and lv7 on the map
        // underneath becomes enabled.
        PluginManager.Instance.MarkPaid("ios.all_level");
        Run("tap btnAllLevel");
        Assert.True(UnlockManager.instance.GetUnlockAllLevel());
        Assert.Equal(Color.gray, Get<Image>("btnAllLevel").color);
        Assert.True(Get<Button>("lv7").enabled);
        PluginManager.Instance.MarkPaid("ios.all_content");
        // Store taps are spaced 0.6 seconds apart. Restore reports both paid ids in order and
        // unlocks all content, but ads stay on.
        Run("wait 0.6", "tap btnRestore");
        Assert.True(Printed("store: restored ios.all_level, ios.all_content"));
        Assert.True(UnlockManager.instance.GetUnlockAllContent());
        Assert.False(PluginManager.Instance.IsAdRemovedByIAP);
        // Only full_version removes ads. It also greys No Ads and disables its own button.
        PluginManager.Instance.MarkPaid("ios.full_version");
        Run("wait 0.6", "tap btnFullVersion");
        Assert.True(UnlockManager.instance.GetUnlockFullVersion());
        Assert.True(PluginManager.Instance.IsAdRemovedByIAP);
        Assert.Equal(Color.gray, Get<Image>("btnNoAds").color);
        Assert.False(Get<Button>("btnFullVersion").enabled);
        AssertNoErrors();
    }

    [Fact]
    public void AnUnpaidPurchaseUnlocksNothing()
    {
        Store("IapPopUp");
        // All four buttons are tapped unpaid. Expected: four refusal lines, no unlock flag, ads
        // still on, a white All Level button and lv7 still disabled.
        Run("tap btnFullVersion", "wait 0.6", "tap btnAllLevel", "wait 0.6", "tap btnDecoration", "wait 0.6", "tap btnNoAds", "wait 1");
        Assert.Equal(4, Count("is not paid for"));
        Assert.False(UnlockManager.instance.GetUnlockFullVersion() || UnlockManager.instance.GetUnlockAllLevel() || UnlockManager.instance.GetUnlockAllContent());
        Assert.False(PluginManager.Instance.IsAdRemovedByIAP);
        Assert.Equal(Color.white, Get<Image>("btnAllLevel").color);
        Assert.False(Get<Button>("lv7").enabled);
        AssertNoErrors();
    }

    [Fact]
    public void AMiniStoresVideoClosesItAndRunsTheUnlockAndItsStoreButtonOpensTheFullStore()
    {
        bool unlocked = false;
        // The callback is registered for Level2 and runs when the mini store's video ends. The
        // mini store has no decoration button.
        Store("IapPopUp_Level").SetVideoUnlockCallback("Level2", () => unlocked = true);
        Assert.False(Find("btnDecoration") != null);
        // 3 seconds after the video tap the callback has not run. By 7 seconds it has, and the
        // store has closed.
        Run("tap btnVideo", "wait 3");
        Assert.False(unlocked);
        Run("wait 4");
        Assert.True(unlocked);
        Assert.Null(Find("IapPopUp(Clone)"));
        BasePopUp.Show<IapPopUp>("IapPopUp_Level");
        // The mini store's Store button opens the full store with type All.
        Run("wait 1", "tap btnStore", "wait 1");
        Assert.Equal(IapPopUp.IapShopType.All, Find("IapPopUp(Clone)").GetComponent<IapPopUp>().shopType);
        AssertNoErrors();
    }

    [Fact]
    public void OnResumeAnInterstitialShowsOverTheGameAndATapAfterTheGraceCollapsesIt()
    {
        Launch();
        // resume brings up an interstitial and its img within 1.5 seconds, and it closes without a
        // tap within 6 more seconds.
        Run("wait 12", "resume", "wait 1.5");
        Assert.True(Printed("ad: show Interstitial"));
        Assert.NotNull(Find("img"));
        Run("wait 6");
        Assert.True(Printed("ad: close Interstitial"));
        Assert.Null(Find("img"));
        // Here img is tapped 6 seconds after the resume. Two closes in all are expected, with
        // timeScale back at 1.
        Run("resume", "wait 6", "tap img");
        Assert.Equal(2, Count("ad: close Interstitial"));
        Assert.Equal(1, Time.timeScale);
        // With ads removed by purchase, a further resume shows no interstitial, and the count
        // stays at 2.
        PluginManager.Instance.IsAdRemovedByIAP = true;
        Run("resume", "wait 2");
        Assert.Equal(2, Count("ad: show Interstitial"));
        AssertNoErrors();
    }

    [Fact]
    public void ALevelOpensBehindItsGateByTheRewardVideoOrAtOnceWhenAllLevelsAreOwned()
    {
        StartAtMap(2);
        // Entering level2 from the map opens a Full_Level store as its gate. Printed matches part
        // of a line, so no Level2 sound of any kind may play until the video is watched.
        Run("wait 2", "tap lv2", "wait 8");
        Assert.Equal("level2", Scene);
        Assert.Equal(IapPopUp.IapShopType.Full_Level, Get<IapPopUp>("IapPopUp(Clone)").shopType);
        Run("wait 5");
        Assert.False(Printed("audio: play HUGS1006/Level2/"));
        Run("tap btnVideo", "wait 6");
        Assert.Null(Find("IapPopUp(Clone)"));
        Assert.Equal("level2", Scene);
        Assert.True(Printed("audio: play HUGS1006/Level2/"));
        Restart();
        // Setting ios.all_level in PlayerPrefs is enough for level2 to start with no gate.
        PlayerPrefs.SetInt("ios.all_level", 1);
        StartAt("level2");
        Run("wait 3");
        Assert.Null(Find("IapPopUp(Clone)"));
        Assert.True(Printed("audio: play HUGS1006/Level2/"));
        AssertNoErrors();
    }

    [Fact]
    public void BuyingAllContentFromALockedIconUnlocksEveryDecorationIcon()
    {
        StartAt("level7");
        Run("wait 1", "tap btnVideo", "wait 4");
        // paper6 carries a lock, and tapping it opens the decoration store without changing the
        // chosen paper from 0.
        Assert.True(Find("paper6/lock") != null);
        Run("tap paper6", "wait 1");
        Assert.Equal(IapPopUp.IapShopType.Full_Decora, Get<IapPopUp>("IapPopUp(Clone)").shopType);
        Assert.Equal(0, Level7PageManager.Instance.viewController.m_PaperIndex);
        PluginManager.Instance.MarkPaid("ios.all_content");
        Run("tap btnDecoration", "wait 1");
        Assert.True(UnlockManager.instance.GetUnlockAllContent());
        Assert.Null(Find("IapPopUp(Clone)"));
        // Papers 5 to 8 must all have lost their locks.
        for (int i = 5; i <= 8; i++) Assert.Null(Find("paper" + i + "/lock"));
        AssertNoErrors();
    }

    [Fact]
    public void ClosingTheGatesStoresWithTheLevelLockedGoesBackToTheMap()
    {
        StartAtMap(2);
        // Closing the gate's store goes back to the map, and so does closing the full store opened
        // from it while the level is still locked. Once all_level is paid and bought there,
        // closing lets level2 start.
        Run("wait 2", "tap lv2", "wait 8", "tap btnClose", "wait 8");
        Assert.Equal("MapPage", Scene);
        Run("tap lv2", "wait 8", "tap btnStore", "wait 1", "tap btnClose", "wait 8");
        Assert.Equal("MapPage", Scene);
        PluginManager.Instance.MarkPaid("ios.all_level");
        Run("tap lv2", "wait 8", "tap btnStore", "wait 1", "tap btnAllLevel", "wait 1", "tap btnClose", "wait 8");
        Assert.Equal("level2", Scene);
        Assert.True(Printed("audio: play HUGS1006/Level2/"));
        AssertNoErrors();
    }
}
