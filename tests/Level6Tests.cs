/*
 * Tests level 6, where phone calls bring a sequence of messages and a tap at the wrong moment
 * triggers a fail. The full run enters from the map and answers three calls. It expects each of
 * the ten message voices exactly once and no error sound. Two tests cover the fail: a tap while
 * the watch shows, and a second tap made during a fail. The last test opens the phone pop-up
 * directly and checks that tapping it stops the ring and moves the man's animator on.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class Level6Tests : GameTest
{
    [Fact]
    public void FromTheMapThreeCallsOfMessagesFinishTheLevelAndTheMapRevealsLevel7()
    {
        UnlockManager.instance.SetMapLevel(6);
        StartAt("MapPage");
        // Each call is opened with btnPhone and read with btnNext, with waits long enough for each
        // voice before the next tap. Skip taps between calls move the dialogue on, and each
        // btnPhone comes 2.5 seconds after the last Skip.
        Run("wait 2", "tap lv6", "wait 16", "tap btnVideo", "wait 6", "tap btnSkip", "wait 1", "tap btnSkip", "wait 1",
            "tap btnPhone", "wait 1", "tap Next", "tap Close", "wait 2.5", "tap btnPhone",
            "wait 4", "tap btnNext", "wait 6", "tap btnNext", "wait 13",
            "tap btnSkip", "wait 1", "tap btnSkip", "wait 1", "tap btnSkip", "wait 2.5", "tap btnPhone",
            "wait 3", "tap btnNext", "wait 8", "tap btnNext", "wait 6.5",
            "tap btnSkip", "wait 1", "tap btnSkip", "wait 2.5", "tap btnPhone",
            "wait 3", "tap btnNext", "wait 4", "tap btnNext", "wait 8", "tap btnNext", "wait 4.5",
            "tap btnSkip", "wait 10");
        Assert.True(Printed("scene: level6"));
        Assert.True(Printed("ad: show RewardVideo"));
        // Assert.Single requires exactly one matching line for each of msg1 to msg10, so a message
        // that repeats or never plays fails.
        for (int i = 1; i <= 10; i++) Assert.Single(Output, "audio: play HUGS1006/Level6/msg" + i);
        Assert.True(Printed("audio: play HUGS1006/Level6/girl4"));
        // Count matches part of a line, so this catches any error sound at all.
        Assert.Equal(0, Count("UI/Error"));
        Assert.Equal("MapPage", SceneManager.GetActiveScene().name);
        Assert.Equal(7, UnlockManager.instance.GetUnlockMapLevel());
        Assert.True(Get<UnityEngine.UI.Button>("lv7").enabled);
        AssertNoErrors();
    }

    [Fact]
    public void ATapWhileTheWatchShowsFailsAndTheGameRestartsTwoSecondsLater()
    {
        StartAt("level6");
        // Here btnPhone is tapped 1 second after Close instead of 2.5, and that early tap is what
        // triggers the fail.
        Run("wait 2", "tap btnVideo", "wait 6", "tap btnSkip", "wait 1", "tap btnSkip", "wait 1",
            "tap btnPhone", "wait 1", "tap Next", "tap Close", "wait 1", "tap btnPhone", "wait 1");
        // The one early tap yields three error sounds. The message stays closed and the ring is
        // never stopped. Dinner sits in state 4, and the watch particle has not yet started.
        Assert.Equal(3, Count("audio: play HUGS1006/UI/Error"));
        Assert.Null(Find("message"));
        Assert.False(Printed("audio: stop HUGS1006/Tool/phone ring"));
        Assert.Equal("4", Get<Animator>("dinner").state);
        Assert.False(Find("watch").GetComponent<Particle2DUGUI>().isPlaying);
        // 1.5 seconds later the watch plays and nowatch is gone. After 2 more seconds a phone tap
        // starts msg1 with no further error sound.
        Run("wait 1.5");
        Assert.True(Find("watch").GetComponent<Particle2DUGUI>().isPlaying);
        Assert.Null(Find("nowatch"));
        Run("wait 2", "tap btnPhone", "wait 2");
        Assert.True(Printed("audio: play HUGS1006/Level6/msg1"));
        Assert.Equal(3, Count("audio: play HUGS1006/UI/Error"));
        AssertNoErrors();
    }

    [Fact]
    public void ASecondTapDuringAFailRestartsItAndLeavesOneTimingLoop()
    {
        StartAt("level6");
        Run("wait 2", "tap btnVideo", "wait 6", "tap btnSkip", "wait 1", "tap btnSkip", "wait 1",
            "tap btnPhone", "wait 1", "tap Next", "tap Close", "wait 1", "tap btnPhone", "wait 1", "tap btnPhone");
        Run("wait 4.5");
        Assert.Equal(6, Count("audio: play HUGS1006/UI/Error"));
        Run("tap btnPhone", "wait 1");
        Assert.True(Printed("audio: play HUGS1006/Level6/msg1"));
        Assert.Equal("1", Get<Animator>("dinner").state);
        Assert.Null(Find("nowatch"));
        AssertNoErrors();
    }

    [Fact]
    public void ThePhonePopUpRingsAndItsTapClosesItAndGoesOnWithTheStory()
    {
        StartAt("level6");
        Run("wait 2", "tap btnVideo", "wait 6");
        // The pop-up is shown on its own, outside the call sequence.
        var phone = BasePopUp.Show<PhoneController>("PhonePop");
        Run("wait 1");
        Assert.True(Printed("audio: play HUGS1006/Tool/phone ring"));
        Assert.NotNull(Find("signal"));
        Run("tap phone2", "wait 1");
        Assert.True(Printed("audio: stop HUGS1006/Tool/phone ring"));
        // == null uses Unity's object equality, which is true once the pop-up has been destroyed.
        Assert.True(phone == null);
        Assert.Equal("M6-01", Get<Animator>("man").state);
        AssertNoErrors();
    }
}
