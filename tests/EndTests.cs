/*
 * Tests of the game's ending: the end page reached from level 7 through the loading page, the
 * ending teaser that loads the map and removes itself, and the tip alert with its close button.
 * Each test starts a scene through GameTest and drives it with host commands such as wait and tap.
 * It then checks printed output lines, the active scene, component state and that Engine recorded
 * no errors.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class EndTests : GameTest
{
    /// <summary>
    /// Index of the first output line that contains text, or -1 if none does; comparing two such
    /// indices checks the order in which things were printed.
    /// </summary>
    int Line(string text) { return Output.FindIndex(o => o.Contains(text)); }

    /// <summary>Level 7's end goes through the loading page to the end page, which plays, types its two lines, and goes on to the map.</summary>
    [Fact]
    public void TheEndPagePlaysTheEndingTypesTheTeaserAndGoesToTheMap()
    {
        // Both are set before the loading page starts, so that page leads on to EndPage.
        UnlockManager.returnMap = true;
        UnlockManager.loadingScenes = "EndPage";
        StartAt("LoadingPage");
        Run("wait 4");
        Assert.Equal(new Vector3(-450, 91, 0), Find("bg").transform.localPosition);
        Assert.Equal("ending", Get<Animator>("girl").state);
        Assert.Equal("end", Get<Animator>("man").state);
        Assert.NotNull(Find("car1"));
        Run("wait 3");
        Assert.Null(Find("car1"));
        Assert.NotNull(Find("car2"));
        Run("wait 7");
        Assert.Equal(1f, Get<Image>("blackLayer").color.a);
        Run("wait 10");
        // The typing sound must start before the first teaser line, the two lines must come in
        // that order, and the sound must stop after the second.
        int first = Line("text: Who’s that boy holding Julie in his arms? Why is he smirking at Robben?");
        int second = Line("text: Stay tuned for our next episode!");
        Assert.True(Line("audio: play HUGS1006/UI/Type (loop)") < first && first < second && second < Line("audio: stop HUGS1006/UI/Type"));
        Assert.Equal("MapPage", SceneManager.GetActiveScene().name);
        Assert.False(Printed("ad: show"));
        AssertNoErrors();
    }

    /// <summary>The ending teaser, opened as LoadingPageManager opens Loading3: the interstitial only with returnMap set, removed once either way.</summary>
    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void TheEndingTeaserTypesLoadsTheMapAndRemovesItselfOnce(bool returnMap)
    {
        StartAt("EndPage");
        Run("wait 1");
        UnlockManager.returnMap = returnMap;
        // Music is already playing when the teaser opens, so the check after the next wait can see
        // the teaser stop it.
        AudioManager.Instance.PlayBgMusic(Resources.Load<AudioClip>("HUGS1006/Lv7/bgMusic2"), true);
        var loading = Object.Instantiate(Resources.Load<GameObject>("HUGS1006/Loading2")).GetComponent<Loading2>();
        loading.isAutoLoad = true;
        // Counts each OnRemoved raise; the test expects exactly one over the whole run, whatever
        // returnMap is.
        int removed = 0;
        loading.OnRemoved += () => removed++;
        loading.StartCoroutine(loading.ShowLoading());
        Run("wait 1");
        Assert.True(Printed("audio: stop HUGS1006/Lv7/bgMusic2"));
        Assert.Equal(1f, loading.group.alpha);
        Run("wait 9.5");
        Assert.True(Printed("text: What will Chloe do? Will she continue to date the hip-hop boy or will she let him go? Stay tuned for our next game!"));
        Assert.Equal("MapPage", SceneManager.GetActiveScene().name);
        // Black(Clone) is on the map only when returnMap is set, and the interstitial count below
        // follows the same flag.
        Assert.Equal(returnMap, Find("Black(Clone)") != null);
        Run("wait 7");
        Assert.Equal(returnMap ? 1 : 0, Count("ad: show Interstitial_floater_Return_MainMemu"));
        Assert.Equal(1, removed);
        // Uses == rather than Assert.Null, so a destroyed Loading2 counts as null under Unity's
        // Object equality even though the local reference is kept.
        Assert.True(loading == null);
        Assert.Null(Find("Black(Clone)"));
        AssertNoErrors();
    }

    /// <summary>The tip alert: under the canvas, shows its tip, and closes once however often its button is tapped.</summary>
    [Fact]
    public void TheTipAlertShowsItsTipAndClosesOnce()
    {
        StartAt("EndPage");
        int calls = 0;
        var alert = GameTipPopUpController.CreateAlert();
        // The new alert is placed under the object tagged Canvas.
        Assert.Same(GameObject.FindGameObjectWithTag("Canvas").transform, alert.transform.parent);
        alert.Show("Drag the sponge over the table", () => calls++);
        Run("wait 1");
        Assert.Equal("Drag the sponge over the table", alert.word.text);
        Assert.Equal(Vector3.one, alert.container.localScale);
        Assert.Equal(0.5f, alert.mask.color.a, 3);
        // Two taps in a row: the callback and the close sound must each happen only once.
        Run("tap btnClose", "tap btnClose", "wait 1");
        Assert.Equal(1, calls);
        Assert.Equal(1, Count("audio: play HUGS1006/UI/pop_up_close"));
        // Both the alert itself and the static instance must be gone once it has closed.
        Assert.True(alert == null);
        Assert.Null(GameTipPopUpController.instance);
        AssertNoErrors();
    }
}
