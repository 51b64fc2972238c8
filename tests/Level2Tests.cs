/*
 * Drives level 2 with scripted taps, drags and waits, and checks what results: the full
 * shirt-cleaning run that unlocks level 3 on the map, a step that is rewarded once, the spray step
 * finishing from the water image's alpha, and the tool bar's hide and show. Most tests start the
 * level2 scene with StartAt and replay the shared ToTheSink script to reach the tool bar before
 * issuing their own commands. The waits let the scene's timed animations end; if a wait is
 * shortened, a later tap or drag can land on nothing. Every test ends with AssertNoErrors.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class Level2Tests : GameTest
{
    /// <summary>The gate by the reward video, the dialogue, the cabinet and the three hand-overs, up to the tool bar.</summary>
    static readonly string[] ToTheSink =
    {
        "wait 1", "tap btnVideo", "wait 4", "wait 5",
        "tap btnSkip", "wait 1", "tap btnSkip", "wait 1", "tap btnSkip", "wait 1", "tap btnSkip", "wait 1", "tap btnSkip", "wait 5",
        "tap cabinetBtn", "drag ToolTowl1 girl", "wait 10", "tap btnSkip", "wait 3",
        "drag ToolTowl2 man", "wait 5", "drag ToolShirt girl", "wait 6",
    };

    [Fact]
    public void TheShirtIsCleanedInFiveStepsAndTheMapRevealsLevel3()
    {
        StartAt("level2");
        Run(ToTheSink);
        // Eight tools go onto the stain in order, and Tool7 alone has no trailing number and the
        // longest wait, 5 seconds. The test expects five done marks from them.
        Run("drag Tool1 stain 200", "wait 0.5", "drag Tool2 stain 100", "wait 0.5",
            "drag Tool3 stain 100", "wait 0.5", "drag Tool4 stain 200", "wait 0.5",
            "drag Tool5 stain 100", "wait 0.5", "drag Tool6 stain 100", "wait 0.5",
            "drag Tool7 stain", "wait 5", "drag Tool8 stain 200", "wait 0.5");
        // Each finished step leaves a marker named yes0 to yes4. Find returning null for any of
        // them fails the test.
        for (int i = 0; i < 5; i++) Assert.NotNull(Find("yes" + i));
        // The unlocked map level must already be 3 before Next is tapped.
        Assert.Equal(3, UnlockManager.instance.GetUnlockMapLevel());

        // Next leads into the closing dialogue, and three Skips move it on. The final 10-second
        // wait covers the return to the map scene.
        Run("tap btnNext", "wait 6", "tap btnSkip", "wait 4", "tap btnSkip", "wait 6", "tap btnSkip", "wait 10");
        Assert.True(Printed("text: Never mind. I will buy a new one."));
        Assert.Equal("MapPage", SceneManager.GetActiveScene().name);
        Assert.True(Get<Button>("lv3").enabled);
        AssertNoErrors();
    }

    [Fact]
    public void AStepIsRewardedOnceHoweverOftenItsToolReturns()
    {
        StartAt("level2");
        Run(ToTheSink);
        // Tool1 is dragged twice. The single magic sound shows that the second drop earned
        // nothing. Tool1 disabled and Tool2 enabled show that finishing step 1 hands the drag on.
        Run("drag Tool1 stain 300", "wait 0.5", "drag Tool1 stain 300", "wait 0.5");
        Assert.Equal(1, Count("audio: play HUGS1006/UI/magic"));
        Assert.True(Level2PageManager.Instance.STEP_1);
        Assert.True(Get<UGUIDrag>("Tool2").enabled);
        Assert.False(Get<UGUIDrag>("Tool1").enabled);
        AssertNoErrors();
    }

    [Fact]
    public void TheSprayIsDoneByTheWaterAlphaNotByItsRate()
    {
        StartAt("level2");
        Run(ToTheSink);
        Run("drag Tool1 stain 200", "wait 0.5");
        var water = Level2PageManager.Instance.viewController.water;
        // The water image's alpha is set to 0.5 first. A short 60 drag still completes the step,
        // and the rate read back lies near that alpha, between 0.4 and 0.6.
        water.color = new Color(1, 1, 1, 0.5f);
        Run("drag Tool2 stain 60", "wait 0.5");
        Assert.True(Level2PageManager.Instance.STEP_2);
        Assert.NotNull(Find("yes1"));
        Assert.InRange(Level2PageManager.Instance.viewController.sprayCompleteRate, 0.4f, 0.6f);
        AssertNoErrors();
    }

    [Fact]
    public void TheToolBarShowsAgainAfterAHideThatEndedOrIsStillRunning()
    {
        StartAt("level2");
        var ui = Level2PageManager.Instance.uiController;
        // The first hide gets a full second to end before Show. The second hide is cut off after
        // 0.2 seconds while it is still running.
        ui.HideFirstBar();
        Run("wait 1");
        ui.ShowFirstBar();
        Run("wait 1");
        Assert.NotNull(Find("firstBar"));
        ui.HideFirstBar();
        Run("wait 0.2");
        ui.ShowFirstBar();
        Run("wait 1");
        Assert.NotNull(Find("firstBar"));
        // The bar must be back at its shown x of 85, to one decimal place, even after the
        // interrupted hide.
        Assert.Equal(85, ui.firstBar.anchoredPosition.x, 1);
        AssertNoErrors();
    }
}
