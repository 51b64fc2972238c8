/*
 * Plays level 5, where the girl gets ready for dinner with a hair tool, a make-up zone with four
 * colour categories, a dress and a bag. The full run starts from the map with level 5 saved as
 * unlocked and current, then walks the gate and GateAndDialogue. The other tests start in the
 * level and use ToSecondBar to reach the make-up colours. Skin reads the texture that a frame of
 * the girl's Bones2D armature holds, which is how the tests see which colour landed.
 */
using Bones2D;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class Level5Tests : GameTest
{
    /// <summary>The level gate by the reward video, then the dialogue line by line with Skip.</summary>
    static readonly string[] GateAndDialogue =
    {
        "tap btnVideo", "wait 4", "wait 2",
        "tap btnSkip", "wait 5", "tap btnSkip", "wait 1", "tap btnSkip", "wait 1",
        // The order line has two parts; Skip is hidden until the second begins.
        "tap btnSkip", "wait 4.3", "tap btnSkip", "wait 1",
        "tap btnSkip", "wait 1", "tap btnSkip", "wait 1", "tap btnSkip", "wait 1", "tap btnSkip", "wait 3",
    };

    /// <summary>Straight into level5, through the gate and the dialogue, the make-up brush over the face.</summary>
    void ToSecondBar()
    {
        StartAt("level5");
        Run("wait 1");
        Run(GateAndDialogue);
        Run("drag Tool2 zone", "wait 4");
    }

    Level5PageManager Page { get { return Level5PageManager.Instance; } }

    Texture Skin(string mesh)
    {
        Texture texture;
        // TryGetValue leaves texture null when the mesh has no frame entry. The locked-colour test
        // relies on that null to show that nothing was applied.
        Page.viewController.girl.GetComponent<Armature>().frames.TryGetValue(mesh, out texture);
        return texture;
    }

    [Fact]
    public void FromTheMapJulieGetsReadyForDinnerAndTheMapRevealsLevelSix()
    {
        // Both the saved map level and currentLv are set before the map loads, so tapping lv5
        // leads into level 5.
        UnlockManager.instance.SetMapLevel(5);
        UnlockManager.currentLv = 5;
        StartAt("MapPage");
        Run("wait 8", "tap lv5", "wait 8");
        Assert.Equal("level5", SceneManager.GetActiveScene().name);
        Assert.NotNull(Find("btnVideo"));
        Run(GateAndDialogue);
        // At least one Skip tap in the shared script is expected to find no active button.
        Assert.True(Printed("tap btnSkip: no such active object"));
        Assert.True(Printed("text: Nice to see you, too. Hmmm...what would you like to order today?"));
        Assert.True(Printed("audio: play HUGS1006/Level5/girl4"));
        Assert.Null(Find("talkUI"));

        Run("drag Tool1 hair 210", "wait 1");
        Assert.True(Page.STEP_1);
        Assert.Equal(4, Count("audio: play HUGS1006/UI/shiny"));
        Assert.Null(Find("hair_1"));
        Assert.Equal(1, Find("hair_hair1").GetComponent<Slot>().displayIndex);

        Run("drag Tool2 zone", "wait 4");
        // The zone drag zooms the model to scale 2, checked to two decimals, and Back later
        // restores 1.
        Assert.Equal(2f, Find("model").transform.localScale.x, 2);
        // categories and meshes are paired by index. Tapping category i and then colour i+1 must
        // put a texture named i+1 on that mesh and select item i+1. For example, i = 2 taps
        // btnBlusher and color3 and expects blush to show texture "3".
        string[] categories = { "btnEyeshadow", "btnMascara", "btnBlusher", "btnRouge" };
        string[] meshes = { "eyeshadw", "mascara", "blush", "lip" };
        for (int i = 0; i < 4; i++)
        {
            Run("tap " + categories[i], "wait 0.5", "tap color" + (i + 1), "wait 0.5");
            Assert.Equal((i + 1).ToString(), Skin(meshes[i]).name);
            Assert.NotNull(Find("item" + (i + 1) + "/select"));
        }
        // Steps 2 to 5 go one to each category in order; the eyeshadow test below sets step 2 but
        // not step 3.
        Assert.True(Page.STEP_2 && Page.STEP_3 && Page.STEP_4 && Page.STEP_5);
        Run("tap btnBack", "wait 2");
        Assert.Equal(1f, Find("model").transform.localScale.x, 2);

        Run("drag Tool6 body", "wait 1");
        // The dress drag sets slot changfu to display index 0 and uses up Tool6. Next must not
        // show until the bag has been given as well.
        Assert.Equal(0, Find("changfu").GetComponent<Slot>().displayIndex);
        Assert.Null(Find("Tool6"));
        Assert.Null(Find("btnNext"));
        Run("drag Tool7 hand", "wait 1");
        Assert.NotNull(Find("bag_u"));
        Assert.True(Page.STEP_6);
        Assert.Equal(6, UnlockManager.instance.GetUnlockMapLevel());

        Run("tap btnNext", "wait 11");
        Assert.Equal("MapPage", SceneManager.GetActiveScene().name);
        Assert.True(Get<Button>("lv6").enabled);
        AssertNoErrors();
    }

    [Fact]
    public void ACategoryStepCountsOnItsFirstColourOnly()
    {
        ToSecondBar();
        // A second colour in the same category swaps the texture and the selection marker to
        // colour 3. The step's voice still plays once, and only step 2 is set.
        Run("tap btnEyeshadow", "wait 0.5", "tap color1", "wait 0.5", "tap color3", "wait 0.5");
        Assert.True(Page.STEP_2);
        Assert.Equal(1, Count("audio: play HUGS1006/Level5/2. Just a little make up"));
        Assert.Equal("3", Skin("eyeshadw").name);
        Assert.Null(Find("item1/select"));
        Assert.NotNull(Find("item3/select"));
        Assert.False(Page.STEP_3);
        AssertNoErrors();
    }

    [Fact]
    public void ALockedColourDoesNotApplyUntilUnlocked()
    {
        ToSecondBar();
        // color5 is locked, so tapping it opens the video gate instead. Eyeshadow stays unapplied
        // and step 2 unset.
        Run("tap color5", "wait 1");
        Assert.NotNull(Find("btnVideo"));
        Assert.False(Page.STEP_2);
        Assert.Null(Skin("eyeshadw"));

        // Watching the video clears color5's lock here, and the next tap applies it. The mascara
        // category afterwards still shows its own color5 as locked.
        Run("tap btnVideo", "wait 4");
        Assert.Null(Find("btnVideo"));
        Assert.Null(Find("color5/lock"));
        Run("tap color5", "wait 0.5");
        Assert.True(Page.STEP_2);
        Assert.Equal("5", Skin("eyeshadw").name);

        // Another category locks its own colour again.
        Run("tap btnMascara", "wait 0.5", "tap color5", "wait 1");
        Assert.NotNull(Find("btnVideo"));
        Assert.False(Page.STEP_3);
        Assert.Null(Skin("mascara"));
        AssertNoErrors();
    }

    [Fact]
    public void BackFromTheColoursBringsAHiddenToolBarBack()
    {
        ToSecondBar();
        // The tool bar is hidden while the colours are open, and Back must return it to x 85.
        Page.uiController.HideFirstBar();
        Run("wait 1", "tap btnBack", "wait 1");
        Assert.NotNull(Find("firstBar"));
        Assert.Equal(85, Page.uiController.firstBar.anchoredPosition.x, 1);
        AssertNoErrors();
    }
}
