/*
 * Plays level 7's beach date: sunscreen, a gift that is unwrapped, cut open, filled and wound with
 * a key, a photo in a drawer, and the end page. ThroughTheSunscreen enters through the video gate
 * and paints two spots, checking that the process bar grows. ToTheGift goes on through Complete
 * and ten dialogue lines to the ribbon. Skip taps the dialogue button a given number of times, 2.5
 * seconds apart. The gift and suntan oil pop-ups are also opened directly through their Show
 * methods.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class Level7Tests : GameTest
{
    static Level7PageManager Page { get { return Level7PageManager.Instance; } }

    void Skip(int times)
    {
        for (int i = 0; i < times; i++) Run("tap btnSkip", "wait 2.5");
    }

    /// <summary>Level 7 entered through its gate by the video, the first lines, the sunscreen painted.</summary>
    void ThroughTheSunscreen()
    {
        StartAt("level7");
        Run("wait 1", "tap btnVideo", "wait 5");
        Skip(4);
        Run("drag ToolSunScreen spot1", "wait 1");
        // After the first spot the bar must be partly filled, strictly between 0.1 and 0.9, and
        // the second spot must raise it further.
        float size = Page.uiController.process.size;
        Assert.InRange(size, 0.1f, 0.9f);
        Run("drag ToolSunScreen spot2", "wait 2");
        Assert.True(Page.uiController.process.size > size);
    }

    /// <summary>On from the sunscreen's Complete through the dialogue to the gift.</summary>
    void ToTheGift()
    {
        Run("tap btnComplete", "wait 1");
        Skip(10);
        Run("wait 1", "drag Tool1 ribboncollider1", "wait 2", "drag Tool1 ribboncollider2", "wait 2");
    }

    [Fact]
    public void TheBeachDateGoesFromTheSunscreenThroughTheGiftAndThePhotoToTheEndPage()
    {
        ThroughTheSunscreen();
        Assert.True(Find("yes0") != null);
        Assert.True(Find("btnComplete") != null);
        ToTheGift();
        Run("drag Tool2 scratchcollider1", "wait 2", "drag Tool2 scratchcollider2", "wait 5",
            "drag Tool3 dollcollider", "wait 2", "drag Tool4 papercollider", "wait 3", "tap paper3", "tap btnBack", "wait 1",
            "drag Tool5 keycollider", "wait 2");
        // Nine key taps leave step 5 unset and no Complete. The tenth sets it, and the eleventh is
        // expected to reach nothing, so winding stops at ten.
        for (int i = 0; i < 9; i++) Run("tap btnKey");
        Assert.False(Page.STEP_5);
        Assert.Null(Find("btnComplete"));
        Run("tap btnKey", "tap btnKey");
        Assert.True(Printed("tap btnKey: nothing takes a tap on btnKey"));
        Assert.True(Page.STEP_1 && Page.STEP_2 && Page.STEP_3 && Page.STEP_4 && Page.STEP_5);
        Assert.All(Page.viewController.yes, y => Assert.True(y.gameObject.activeSelf));
        // paper3 was tapped before Back, so the chosen paper index is 3.
        Assert.Equal(3, Page.viewController.m_PaperIndex);

        Run("tap btnComplete", "wait 5");
        var box = Page.uiController.musicBox;
        // After Complete, the music box sits under Middle_Anchor at local position (25, -71),
        // checked to two decimals.
        Assert.Equal("Middle_Anchor", box.parent.name);
        Assert.Equal(25, box.localPosition.x, 2);
        Assert.Equal(-71, box.localPosition.y, 2);
        Assert.True(Find("table") != null);
        Assert.True(Printed("text: Do you like it?"));

        Skip(3);
        // The drawer is opened, the photo taken and dragged into its slot, and the drawer shut.
        // This uses up toolPhoto and shows photo.
        Run("tap btnDrawer", "wait 1", "tap btnPhoto", "wait 4", "drag toolPhoto photoSlot", "wait 1", "tap btnDrawer", "wait 2");
        Assert.Null(Find("toolPhoto"));
        Assert.True(Find("photo") != null);
        Run("tap btnComplete", "wait 8");
        Assert.True(Printed("text: Robben, this is such a precious gift!"));
        Skip(2);
        Run("wait 3");
        Assert.Equal("EndPage", SceneManager.GetActiveScene().name);
        // Reaching EndPage leaves both currentLv and lvCompleteCount at 1 in PlayerPrefs.
        Assert.Equal(1, PlayerPrefs.GetInt("currentLv"));
        Assert.Equal(1, PlayerPrefs.GetInt("lvCompleteCount"));
        AssertNoErrors();
    }

    [Fact]
    public void ASlitCannotBeCutTwice()
    {
        ThroughTheSunscreen();
        ToTheGift();
        // The second cut targets scratch1, not scratchcollider2, and must not count. Step 2 stays
        // unset, scratch2 stays absent and Tool3 stays disabled until the second collider is cut.
        Run("drag Tool2 scratchcollider1", "wait 2", "drag Tool2 scratch1", "wait 2");
        Assert.False(Page.STEP_2);
        Assert.Null(Find("scratch2"));
        Assert.False(Find("Tool3").GetComponent<UGUIDrag>().enabled);
        Run("drag Tool2 scratchcollider2", "wait 5");
        Assert.True(Page.STEP_2);
        Assert.True(Find("Tool3").GetComponent<UGUIDrag>().enabled);
        AssertNoErrors();
    }

    [Fact]
    public void TheGiftPopUpIsWoundAndTakesTheMusicBoxOut()
    {
        StartAt("level7");
        Run("wait 1", "tap btnVideo", "wait 5");
        var gift = GiftController.Show("GiftPop");
        Run("wait 1");
        Assert.Equal("Middle_Anchor", gift.transform.parent.name);
        Assert.Equal("popbg2", gift.bg.sprite.name);
        for (int i = 0; i < 10; i++) Run("tap btnKey");
        Assert.True(Page.STEP_5);
        Assert.Null(Find("btnClose"));
        Run("tap btnComplete", "wait 1");
        // Assert.False uses the Unity object's bool conversion, which is false once the pop-up is
        // destroyed. Its musicbox field is still read, and the box must have been moved under
        // Middle_Anchor.
        Assert.False(gift);
        Assert.Equal("Middle_Anchor", gift.musicbox.parent.name);
        AssertNoErrors();
    }

    [Fact]
    public void TheSuntanOilPopUpShowsCompleteWhenTheBackIsCreamed()
    {
        StartAt("level7");
        Run("wait 1", "tap btnVideo", "wait 5");
        var pop = SuntanOilController.Show("SuntanOilPop");
        Run("wait 1", "drag toolOil oilSpot1", "wait 1", "drag toolOil oilSpot2", "wait 2");
        // After both oil spots, canvasAlpha must be 0.01 to three decimals. Close is hidden and
        // the done mark yes0 is shown.
        Assert.Equal(0.01f, pop.GetComponentInChildren<PainterCanvas>().canvasAlpha, 3);
        Assert.False(pop.btnClose.gameObject.activeSelf);
        Assert.True(Find("yes0") != null);
        Run("tap btnComplete", "wait 1");
        Assert.False(pop);
        AssertNoErrors();
    }
}
