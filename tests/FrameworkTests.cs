/*
 * Tests of shared page machinery: sprites preloaded with blank placeholder art, the block layer
 * that takes every tap until its delayed removal, and Messenger cleanup cutting off the pages of
 * the old scene.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class FrameworkTests : GameTest
{
    [Fact]
    public void APageOpensOnItsPreloadedSpritesWhichAreBlankWhileTheArtIsMissing()
    {
        StartAt("StoryPage");
        Run("wait 0.1");
        var bg = BaseView.loadedSprite["HUGS1006/Lv1/bg.jpg"];
        // A width of 8 marks the blank placeholder that stands for missing art.
        Assert.Equal(8, bg.texture.width);
        Assert.Same(bg, Get<SpriteRenderer>("bg").sprite);
        Assert.True(Printed("module: comb1.0_story"));
        AssertNoErrors();
    }

    [Fact]
    public void TheBlockLayerTakesEveryTapUntilItsDelayedRemoval()
    {
        StartAtMap(1);
        Run("wait 2");
        BlockLayer.Show("HUGS1006/BlockLayer2");
        BlockLayer.Remove(0.5f);
        Run("wait 0.3");
        // The layer is shown again before the first removal's 0.5 s has run out, and a tap after
        // that time is still blocked.
        BlockLayer.Show("HUGS1006/BlockLayer2");
        Run("wait 0.5", "tap lv1");
        Assert.True(Printed("tap lv1: blocked by block"));
        BlockLayer.Remove(0.5f);
        Run("wait 0.6", "tap lv1");
        Assert.True(Printed("tap lv1: tapped lv1"));
    }

    [Fact]
    public void AfterCleanupAnUnlockEventReachesNoPageOfTheOldScene()
    {
        StartAtMap(1);
        Run("wait 2");
        Messenger.Cleanup();
        Messenger.DispatchEvent("event_unlock_level");
        Assert.False(Get<Button>("lv7").enabled);
    }
}
