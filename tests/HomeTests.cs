/*
 * Tests of the home page and the story opening: Play leading through the loading page to the
 * story, and a purchase under way not holding up the loading page. They also cover story typing
 * and skipping to the map, the rate-us and privacy buttons, the logo's squash, and Escape with the
 * quit confirmation. Most tests begin with Home, which launches the player and waits until the
 * home page takes taps.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class HomeTests : GameTest
{
    /// <summary>
    /// Waits 12 s: at 5.5 s the loading overlay is still up, and by 12 s the home page answers
    /// Escape and taps.
    /// </summary>
    void Home()
    {
        Launch();
        Run("wait 12");
    }

    [Fact]
    public void PlayGoesThroughTheLoadingPageToTheStory()
    {
        Home();
        Run("tap btnPlay");
        Assert.True(Printed("audio: play HUGS1006/UI/button_common2"));
        Assert.True(Find("btnPlay/particle").GetComponent<Particle2DUGUI>().isPlaying);
        // At 1.9 s the loading overlay is up and the listener volume has faded to 0; by 7.2 s the
        // overlay is gone and the volume is back at 1.
        Run("wait 1.9");
        Assert.NotNull(Loading.current);
        Assert.Equal(0, AudioListener.volume, 2);
        Run("wait 0.3");
        Assert.Equal("StoryPage", Scene);
        Run("wait 5");
        Assert.Null(Loading.current);
        Assert.Equal(1, AudioListener.volume, 2);
        Assert.False(Printed("ad: show"));
        Assert.True(Printed("audio: play HUGS1006/Story/1"));
        Assert.StartsWith("Hi, I", Get<Text>("text").text);
        AssertNoErrors();
    }

    [Fact]
    public void APurchaseUnderWayDoesNotStopTheLoadingPage()
    {
        Home();
        // With isIap set, the loading page still reaches the story and removes its overlay within
        // 3 s.
        PluginManager.Instance.isIap = true;
        Run("tap btnPlay", "wait 3");
        Assert.Equal("StoryPage", Scene);
        Assert.Null(Loading.current);
        AssertNoErrors();
    }

    [Fact]
    public void TheStoryTypesItsLinesAndSkipGoesOnToTheMapWithoutAnAd()
    {
        StartAt("StoryPage");
        var story = Get<StoryPageManager>("StoryPageManager");
        // Called directly rather than by a tap, OnClickSkip prints no button sound.
        story.OnClickSkip();
        Run("wait 0.5");
        Assert.False(Printed("UI/button_common"));
        Run("wait 10");
        Assert.True(Printed("text: Hi, I’m Julie."));
        Assert.True(Printed("text: She's my sister and BFF!"));
        Run("tap btnSkip", "wait 4");
        Assert.True(Printed("text: I’ve always wanted to learn how to make coffee and bread."));
        // Two skips half a second apart reach the third clip without printing the line that starts
        // with Here it is.
        Run("tap btnSkip", "wait 0.5", "tap btnSkip");
        Assert.True(Printed("audio: play HUGS1006/Story/3"));
        Assert.False(Printed("text: Here it is"));
        Run("wait 3");
        Assert.Equal("MapPage", Scene);
        Assert.False(Printed("ad: show"));
        AssertNoErrors();
    }

    [Fact]
    public void RatingIsRememberedAndClosingTheRateUsPopUpClosesIt()
    {
        Home();
        // Closing the pop-up leaves the rate flag unset, while tapping Rate sets it; the pop-up is
        // removed either way.
        Run("tap btnRateus", "wait 1", "tap btnClose", "wait 1");
        Assert.Null(Find("RateUsPopUp(Clone)"));
        Assert.False(UnlockManager.instance.GetRateused());
        Run("tap btnRateus", "wait 1", "tap btnRate", "wait 1");
        Assert.Null(Find("RateUsPopUp(Clone)"));
        Assert.True(UnlockManager.instance.GetRateused());
        AssertNoErrors();
    }

    [Fact]
    public void ThePrivacyButtonOpensThePrivacyPage()
    {
        Home();
        Run("tap btnPrivacy");
        Assert.True(Printed("open url: " + HomeScene.PrivacyUrl));
    }

    [Fact]
    public void TheLogoSquashesAndTakesTapsAgainWhenItEnds()
    {
        Home();
        Run("tap logo", "wait 0.1");
        Assert.NotEqual(1, Find("logo").transform.localScale.x, 3);
        // A second tap while the squash is running is ignored: the breakup sound plays once and
        // the scale returns to 1, and a later tap squashes the logo again.
        Run("tap logo", "wait 0.6");
        Assert.Equal(1, Count("audio: play HUGS1006/Home/breakup"));
        Assert.Equal(1, Find("logo").transform.localScale.x, 3);
        Run("tap logo", "wait 0.1");
        Assert.NotEqual(1, Find("logo").transform.localScale.x, 3);
    }

    [Fact]
    public void BackAsksOnceBeforeQuittingAndDoesNothingWhileLoading()
    {
        Launch();
        Run("wait 5.5");
        Assert.Equal("HomePage", Scene);
        Assert.NotNull(Loading.current);
        // Escape pressed while loading opens no confirm pop-up, and two presses after loading open
        // only one.
        Run("key escape", "wait 7");
        Assert.Null(ConfirmPopUpController.instance);
        Run("key escape", "key escape", "wait 1");
        Assert.Single(Engine.LiveTransforms(), t => t.name == "ConfirmAlertPop(Clone)");
        Run("tap btnNo", "wait 1");
        Assert.Null(ConfirmPopUpController.instance);
        Assert.False(Application.hasQuit);
        Run("key escape", "wait 1", "tap btnYes", "wait 1");
        Assert.True(Application.hasQuit);
        AssertNoErrors();
    }
}
