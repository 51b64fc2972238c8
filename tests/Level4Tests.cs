/*
 * Covers level 4's coffee making: a full run through five steps back to the map with level 5
 * unlocked, and the steam wand pop-up. That pop-up's switch works only once the cup is placed, and
 * closing it early leaves the step undone. The shared ToSteamWand script passes the video gate and
 * brings the cup and milk together until the wand pop-up opens. Both tests continue from there.
 */
using System.Linq;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class Level4Tests : GameTest
{
    /// <summary>Through the level gate by the video, then the cup and the milk, and the steam wand pop-up opens.</summary>
    static readonly string[] ToSteamWand =
    {
        "wait 1", "tap btnVideo", "wait 6",
        "drag Tool1 cup", "wait 1", "drag Tool2 cup", "wait 3",
        "drag Tool3 cup", "wait 1.5",
    };

    [Fact]
    public void MakingCoffeeThroughAllFiveStepsReturnsToTheMapWithLevel5()
    {
        StartAt("level4");
        Run(ToSteamWand);
        Run("drag cupTool wandCup", "wait 1", "tap btnSwitch", "wait 3");
        // The process bar is read 3 seconds after the switch and must be partly filled, between
        // 0.5 and 0.7. Complete is tapped only after another 3.5 seconds.
        Assert.InRange(Get<Scrollbar>("process").size, 0.5f, 0.7f);
        Run("wait 3.5", "tap btnComplete", "wait 1",
            "drag Tool4 coffeeMaker", "wait 1", "drag Tool5 paper", "wait 1.5", "drag Tool6 coffeeMaker", "wait 3",
            "drag Tool7 coffeeMaker", "wait 3", "drag Tool8 coffeeCup", "wait 3",
            "drag Tool9 coffeeCup", "wait 1.5", "drag bottle foamCup", "wait 5.5", "tap btnComplete", "wait 1.5");

        var page = Level4PageManager.Instance;
        Assert.True(page.STEP_1 && page.STEP_2 && page.STEP_3 && page.STEP_4 && page.STEP_5);
        // yes is a collection on the view controller, and All requires every mark in it to be
        // active.
        Assert.True(page.viewController.yes.All(y => y.gameObject.activeSelf));
        Assert.NotNull(Find("coffeeComplete"));
        // The wand pop-up's process bar must be gone once the coffee is finished.
        Assert.Null(Find("process"));
        Assert.Equal(5, UnlockManager.instance.GetUnlockMapLevel());

        Run("tap btnNext", "wait 10");
        Assert.Equal("MapPage", SceneManager.GetActiveScene().name);
        Assert.True(Get<Button>("lv5").enabled);
        AssertNoErrors();
    }

    [Fact]
    public void TheSteamWandSwitchWorksOnlyOnceTheCupIsPlacedAndClosingEarlyFinishesNothing()
    {
        StartAt("level4");
        Run(ToSteamWand);
        // Before the cup is on the wand, the switch tap reaches nothing. So no milk foam sound
        // plays and no process bar appears.
        Run("tap btnSwitch", "wait 1");
        Assert.True(Printed("tap btnSwitch: nothing takes a tap on btnSwitch"));
        Assert.False(Printed("milkffoam"));
        Assert.Null(Find("process"));

        Run("drag cupTool wandCup", "wait 1", "tap btnSwitch", "wait 2");
        Assert.True(Printed("audio: play HUGS1006/Tool/milkffoam"));
        Assert.NotNull(Find("process"));

        // Closing while foaming must remove the pop-up and stop the foam sound. It also leaves
        // step 2 unset and Tool4 still disabled.
        Run("tap btnClose", "wait 6");
        Assert.Null(Find("steamwand(Clone)"));
        Assert.Null(Find("process"));
        Assert.True(Printed("audio: stop HUGS1006/Tool/milkffoam"));
        Assert.False(Level4PageManager.Instance.STEP_2);
        Assert.False(Find("Tool4").GetComponent<UGUIDrag>().enabled);
        AssertNoErrors();
    }
}
