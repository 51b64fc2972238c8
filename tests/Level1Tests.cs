/*
 * Tests of level 1: the full clean-up from the greeting back to the map, each step counting once,
 * the duster's step completed only by the third stain, and a drag that ends off target. Each test
 * begins with Greet and then drags tools onto targets with host commands, some with a trailing
 * number. The checks cover which objects remain, the step flags, the size of the progress bar and
 * the saved map level.
 */
using Spine.Unity;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class Level1Tests : GameTest
{
    /// <summary>Enters level 1 and skips the greeting's six lines; the tool bar is in place after.</summary>
    void Greet()
    {
        StartAt("level1");
        Run("wait 2.5");
        for (int i = 0; i < 6; i++) Run("tap btnSkip", "wait 1");
        Run("wait 2.5");
    }

    static Level1PageManager Page { get { return Level1PageManager.Instance; } }

    /// <summary>
    /// Active means Find returns an object for that name.
    /// </summary>
    bool Active(string name) { return Find(name) != null; }

    /// <summary>
    /// A tool counts as at home when its position equals that of its child named Image.
    /// </summary>
    bool AtHome(string tool) { return Find(tool).transform.position == Find(tool + "/Image").transform.position; }

    [Fact]
    public void TheCleanUpFromTheFirstLineBackToTheMapRevealsLevel2()
    {
        Greet();
        Assert.True(Printed("text: No problem!"));
        // Dragging the broom before the clothes step leaves rubbish1 in place and sends the broom
        // back home.
        Run("drag Tool2 rubbish1");
        Assert.True(Active("rubbish1"));
        Assert.True(AtHome("Tool2"));

        Run("drag Tool1 clothes", "wait 1");
        var girl = Get<SkeletonAnimator>("girl").skeleton;
        Assert.True(girl.FindSlot("dress").Visible);
        Assert.False(girl.FindSlot("changfu").Visible);
        for (int i = 1; i <= 3; i++) Run("drag Tool2 rubbish" + i, "wait 2");
        for (int i = 1; i <= 3; i++) Run("drag Tool3 stain" + i + " 80", "wait 1");
        Run("drag Tool4 smear 110", "wait 1");
        // After the clothes, three rubbish, three stains and the smear, the progress bar is over
        // 0.98.
        Assert.True(Page.uiController.process.size > 0.98f);
        for (int i = 1; i <= 5; i++) Run("drag Tool" + (i + 4) + " coffee" + i, "wait 1");
        Assert.False(Active("rubbish3") || Active("stain3") || Active("smear"));
        Assert.True(Get<SpriteRenderer>("coffee5").enabled);
        for (int i = 1; i <= 5; i++) Assert.True(Active("yes" + i));
        Assert.True(Active("btnNext"));
        // Finishing level 1 raises the saved map level to 2.
        Assert.Equal(2, UnlockManager.instance.GetUnlockMapLevel());

        Run("tap btnNext", "wait 2", "tap btnSkip", "wait 10");
        Assert.True(Printed("text: Oh, I'm so sorry!! Sir, are you alright?"));
        for (int i = 0; i < 5; i++) Run("tap btnSkip", "wait 2");
        Assert.True(Printed("text: Come on, or you’ll be late for work!"));
        Run("wait 6");
        Assert.Equal("MapPage", SceneManager.GetActiveScene().name);
        Assert.True(Get<Button>("lv2").enabled);
        AssertNoErrors();
    }

    [Fact]
    public void AStepCountsOnce()
    {
        Greet();
        // Dragging the clothes twice plays the magic sound only once; STEP_1 is set and Tool4 can
        // be dragged after the first drag.
        Run("drag Tool1 clothes 60", "wait 1", "drag Tool1 clothes 60", "wait 1");
        Assert.Equal(1, Count("audio: play HUGS1006/UI/magic"));
        Assert.True(Page.STEP_1);
        Assert.True(Active("yes1"));
        Assert.True(Find("Tool4").GetComponent<UGUIDrag>().enabled);
        AssertNoErrors();
    }

    [Fact]
    public void TheThirdStainNotTheFirstArmsTheDustersCompletion()
    {
        Greet();
        Run("drag Tool1 clothes", "wait 1", "drag Tool3 stain1 80", "wait 1");
        Assert.False(Active("stain1"));
        Assert.False(Page.STEP_3);
        Assert.False(Active("yes3"));
        // One stain of three moves the bar to the view's clean rate, between 0.3 and 0.35, without
        // completing step 3.
        Assert.Equal(Page.viewController.cleanCompleteRate, Page.uiController.process.size, 3);
        Assert.InRange(Page.uiController.process.size, 0.3f, 0.35f);

        Run("drag Tool3 stain2 80", "wait 1");
        Assert.False(Page.STEP_3);
        Run("drag Tool3 stain3 80", "wait 1");
        Assert.True(Page.STEP_3);
        Assert.True(Active("yes3"));
        // Tool3 can no longer be dragged once its step is complete.
        Assert.False(Find("Tool3").GetComponent<UGUIDrag>().enabled);
        AssertNoErrors();
    }

    [Fact]
    public void ADragThatEndsOffTargetTriggersNothing()
    {
        Greet();
        // The broom is taken again on its way back: it still ends in its place in the bar.
        Run("drag Tool1 clothes", "wait 1", "drag Tool2 bg 30", "wait 0.1", "drag Tool2 bg 30", "wait 1");
        for (int i = 1; i <= 3; i++) Assert.True(Active("rubbish" + i));
        // A drag that ends on bg plays no use sound and shows no besom.
        Assert.False(Printed("Tool/blusher_use"));
        Assert.False(Active("besom"));
        Assert.True(AtHome("Tool2"));
        Assert.False(Page.STEP_2);
        AssertNoErrors();
    }
}
