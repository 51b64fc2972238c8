/*
 * Plays level 3, where a shirt pop-up is filled by four drops and the man is dressed in five
 * steps. One test checks the full run up to the level 4 unlock on the map. The other checks that
 * the pop-up completes only on its fourth drop, and that Close resets it. OpenShirtPop starts the
 * scene, passes the video gate and the man's line, and drops the old shirt into the basket so the
 * pop-up's container opens. Both tests build on it.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class Level3Tests : GameTest
{
    /// <summary>Through the level gate by the reward video, the man's line skipped, the old shirt into the basket.</summary>
    void OpenShirtPop()
    {
        StartAt("level3");
        Run("wait 1", "tap btnVideo", "wait 4", "wait 4", "tap btnSkip", "wait 3",
            "drag Tool1 basket", "wait 1", "drag toolShirt basket", "wait 1.5");
    }

    [Fact]
    public void DressingMrDavisFinishesTheLevelAndTheMapRevealsLevel4()
    {
        OpenShirtPop();
        // Paths such as container/Tool1 pick the pop-up's tools inside the container, apart from
        // the level's own Tool2 to Tool5 used afterwards. Complete appears after the fourth shirt
        // drop.
        Run("drag container/Tool1 shirt", "wait 0.5", "drag container/Tool2 shirt", "wait 0.5",
            "drag container/Tool3 shirt", "wait 0.5", "drag container/Tool4 shirt", "wait 0.5",
            "tap btnComplete", "wait 1.5",
            "drag Tool2 shirt1", "wait 1", "drag Tool3 trousers1", "wait 1",
            "drag Tool4 vest", "wait 1.5", "drag toolVest mannequin", "wait 0.5", "tap btnComplete", "wait 1.5",
            "drag Tool5 shoes1", "wait 1");
        Assert.True(Printed("text: Please, I need a new shirt with my pants."));
        var page = Level3PageManager.Instance;
        // All five steps must be set by the end of the run, before Next is tapped.
        Assert.True(page.STEP_1 && page.STEP_2 && page.STEP_3 && page.STEP_4 && page.STEP_5);
        Assert.True(page.viewController.vest.enabled);
        Assert.Equal(4, UnlockManager.instance.GetUnlockMapLevel());

        Run("tap btnNext", "wait 10");
        Assert.Equal("MapPage", SceneManager.GetActiveScene().name);
        Assert.True(Get<UnityEngine.UI.Button>("lv4").enabled);
        AssertNoErrors();
    }

    [Fact]
    public void TheShirtPopUpCompletesOnlyAfterTheFourthDropAndCloseFinishesNothing()
    {
        OpenShirtPop();
        Run("drag container/Tool1 shirt", "wait 0.5", "drag container/Tool2 shirt", "wait 0.5",
            "drag container/Tool3 shirt", "wait 0.5");
        // Three of the four drops must not yet bring up Complete.
        Assert.Null(Find("btnComplete"));

        // Close removes the container but leaves toolShirt in place, so the pop-up can be
        // reopened. Step 1 stays unset and Tool2 stays disabled.
        Run("tap btnClose", "wait 1");
        Assert.Null(Find("container"));
        Assert.NotNull(Find("toolShirt"));
        Assert.False(Level3PageManager.Instance.STEP_1);
        Assert.False(Get<UGUIDrag>("Tool2").enabled);

        // Reopening starts the count again: three more drops still show no Complete, and only the
        // fourth does. Drops made before Close therefore do not carry over.
        Run("drag toolShirt basket", "wait 1.5", "drag container/Tool1 shirt", "wait 0.5", "drag container/Tool2 shirt", "wait 0.5",
            "drag container/Tool3 shirt", "wait 0.5");
        Assert.Null(Find("btnComplete"));
        Run("drag container/Tool4 shirt", "wait 0.5");
        Assert.NotNull(Find("btnComplete"));
        AssertNoErrors();
    }
}
