/*
 * Checks the map page. It covers revealing a newly unlocked level, walking the icon between
 * waypoints with input blocked, the plane to level 7, and the return from a finished level. It
 * also covers the all-levels unlock event, the sound toggle, the rating prompt, and the store,
 * home and map buttons. Waypoint returns the world position of the index-th child of the object
 * named pos, which the icon's position is compared against. Restart is used where a saved value
 * must survive a fresh start.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MapTests : GameTest
{
    Vector3 Waypoint(int index) { return Find("pos").transform.GetChild(index).position; }

    [Fact]
    public void TheFirstVisitRevealsLevelOne()
    {
        StartAtMap(1);
        // lv1 is disabled until the reveal runs. By 2.5 seconds it is enabled and white, shiny has
        // played, and the icon sits on the first waypoint.
        Assert.False(Get<Button>("lv1").enabled);
        Run("wait 2.5");
        Assert.True(Get<Button>("lv1").enabled);
        Assert.Equal(Color.white, Get<Image>("lv1").color);
        Assert.False(Get<Button>("lv2").enabled);
        Assert.True(Printed("audio: play HUGS1006/UI/shiny"));
        Assert.True(Get<ParticleSystem>("togetherParticle").isPlaying);
        Assert.Equal(Waypoint(0), Find("icon").transform.position);
        AssertNoErrors();
    }

    [Fact]
    public void ALevelIsReachedWaypointByWaypointWithInputBlocked()
    {
        StartAtMap(3);
        // lv4 lies beyond the unlocked level, so the tap reaches nothing. Once lv3 is tapped, a
        // tap on lv1 during the walk is caught by block.
        Run("wait 2", "tap lv4");
        Assert.True(Printed("tap lv4: nothing takes a tap"));
        Run("tap lv3", "wait 0.5", "tap lv1");
        Assert.True(Printed("tap lv1: blocked by block"));
        // After 3.4 seconds the icon stands on waypoint 5. 3 seconds later level 3 is loaded, with
        // currentLv 3 in both UnlockManager and PlayerPrefs.
        Run("wait 3.4");
        Assert.Equal(Waypoint(5), Find("icon").transform.position);
        Run("wait 3");
        Assert.Equal("level3", Scene);
        Assert.Equal(3, UnlockManager.currentLv);
        Assert.Equal(3, PlayerPrefsCurrentLv());
        AssertNoErrors();
    }

    static int PlayerPrefsCurrentLv() { return PlayerPrefs.GetInt("currentLv", 0); }

    [Fact]
    public void LevelSevenIsReachedByPlane()
    {
        StartAtMap(7);
        // currentPos is set to 5 before lv7 is tapped. The icon's third child then hides, the
        // propeller turns and the aircraft moves off (3, -2, 0).
        UnlockManager.currentPos = 5;
        Run("wait 2", "tap lv7", "wait 1");
        Assert.False(Find("icon").transform.GetChild(2).gameObject.activeSelf);
        float angle = Find("propeller").transform.localEulerAngles.z;
        Run("wait 1.5");
        Assert.NotEqual(angle, Find("propeller").transform.localEulerAngles.z);
        Assert.NotEqual(new Vector3(3, -2, 0), Find("aircraft").transform.position);
        Run("wait 5");
        Assert.Equal("level7", Scene);
        AssertNoErrors();
    }

    [Fact]
    public void BackFromAFinishedLevelAnAdShowsThenTheIconWalksBackAndTheNewLevelIsRevealed()
    {
        // These statics set up the return from a finished level 3: the map level, current level,
        // shared UnlockedMap value, returnMap flag and the scene that the loading page goes on to.
        UnlockManager.instance.SetMapLevel(3);
        UnlockManager.currentLv = 3;
        BasePageManager.sharedData["UnlockedMap"] = 3;
        UnlockManager.returnMap = true;
        UnlockManager.loadingScenes = "MapPage";
        StartAt("LoadingPage");
        // Within 1.2 seconds an interstitial shows while the map module is not yet loaded. After 7
        // more seconds the map is up, with the icon at waypoint 5's x.
        Run("wait 1.2");
        Assert.True(Printed("ad: show Interstitial"));
        Assert.False(Printed("module: comb1.0_map"));
        Run("wait 7");
        Assert.True(Printed("module: comb1.0_map"));
        Assert.True(Get<Button>("lv3").enabled);
        Assert.Equal(Waypoint(5).x, Find("icon").transform.position.x, 3);
        Assert.Equal("MapPage", Scene);
        AssertNoErrors();
    }

    [Fact]
    public void BuyingAllLevelsOnTheMapUnlocksEveryLevel()
    {
        StartAtMap(1);
        Run("wait 2");
        // The event is raised without any purchase, and lv7 must be enabled and white at once,
        // with no wait.
        Messenger.DispatchEvent("event_unlock_level");
        Assert.True(Get<Button>("lv7").enabled);
        Assert.Equal(Color.white, Get<Image>("lv7").color);
    }

    [Fact]
    public void TheSoundToggleMutesAndTheChoiceSurvivesARestart()
    {
        StartAtMap(1);
        // Tapping the sound button stores 0 under audio and sets the listener volume to 0. After
        // Restart the toggle reads on, and a second tap stores 1 and restores the volume.
        Run("tap btnSound");
        Assert.Equal(0, PlayerPrefs.GetInt("audio", 1));
        Assert.Equal(0, AudioListener.volume);
        Restart();
        StartAtMap(1);
        Assert.True(Get<Toggle>("btnSound").isOn);
        Run("tap btnSound");
        Assert.Equal(1, PlayerPrefs.GetInt("audio", 0));
        Assert.Equal(1, AudioListener.volume);
        AssertNoErrors();
    }

    [Fact]
    public void EveryThirdVisitAsksForARatingUnlessRated()
    {
        // With rateUsNum at 3 the prompt appears within 0.5 seconds. With 6 and SaveRateused
        // called, it does not.
        UnlockManager.rateUsNum = 3;
        StartAtMap(1);
        Run("wait 0.5");
        Assert.NotNull(Find("RateUsPopUp(Clone)"));
        Restart();
        UnlockManager.rateUsNum = 6;
        UnlockManager.instance.SaveRateused();
        StartAtMap(1);
        Run("wait 0.5");
        Assert.Null(Find("RateUsPopUp(Clone)"));
    }

    [Fact]
    public void TheStoreHomeAndMapButtonsLeadOnAndBack()
    {
        Launch();
        // Twelve seconds after Launch the home page is up, and its store opens with type All.
        // Closing the store leaves HomePage in place.
        Run("wait 12", "tap btnStore", "wait 1");
        Assert.Equal(IapPopUp.IapShopType.All, Get<IapPopUp>("IapPopUp(Clone)").shopType);
        Run("tap btnClose", "wait 1");
        Assert.Null(Find("IapPopUp(Clone)"));
        Assert.Equal("HomePage", Scene);
        Restart();
        StartAt("level1");
        Run("wait 2", "tap btnMap", "wait 8");
        Assert.Equal("MapPage", Scene);
        // From the map, the store opens and closes, then Home leads to HomePage with an
        // interstitial shown on the way.
        Run("tap btnStore", "wait 1", "tap btnClose", "wait 1", "tap btnHome", "wait 8");
        Assert.Equal("HomePage", Scene);
        Assert.True(Printed("ad: show Interstitial"));
        AssertNoErrors();
    }
}
