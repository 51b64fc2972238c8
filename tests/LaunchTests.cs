/*
 * Tests of launching: the launch reaches the home page with the home music and a pulsing Play
 * button. On Android the platform code read through the bridge picks the store ids, and only
 * Android sends the enter-game call.
 */
using UnityEngine;
using Xunit;

public class LaunchTests : GameTest
{
    [Fact]
    public void LaunchGoesHomeAndThePlayButtonPulsesWithTheHomeMusic()
    {
        Launch();
        Run("wait 12");
        Assert.Equal("HomePage", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Assert.Equal("ios.full_version", UnlockManager.full_version);
        Assert.True(Printed("audio: play HUGS1006/Home/home"));
        Assert.True(Find("logo") != null);
        var play = Find("btnPlay");
        Assert.True(play.GetComponent<UnityEngine.UI.Button>().enabled);
        // The scale is read twice, half a second apart, and must differ, which shows the pulse.
        float scale = play.transform.localScale.x;
        Run("wait 0.5");
        Assert.NotEqual(scale, play.transform.localScale.x);
        AssertNoErrors();
    }

    [Theory]
    [InlineData(32, "gp.full_version")]
    [InlineData(7, "amazon.full_version")]
    public void OnAndroidThePlatformCodePicksTheStoreIds(int platformCode, string fullVersion)
    {
        Application.platform = RuntimePlatform.Android;
        // This value is what GetStatic returns for that class and field; 32 must give the gp ids
        // and 7 the amazon ids.
        AndroidJavaClass.Statics["plugins.IapManagerAndroid.platformCode"] = platformCode;
        Launch();
        Run("wait 1");
        Assert.Equal(fullVersion, UnlockManager.full_version);
        AssertNoErrors();
    }

    [Theory]
    [InlineData(RuntimePlatform.Android, true)]
    [InlineData(RuntimePlatform.IPhonePlayer, false)]
    public void TheGameIsEnteredThroughTheAndroidBridgeOnAndroidOnly(RuntimePlatform platform, bool bridged)
    {
        Application.platform = platform;
        Launch();
        Run("wait 12");
        Assert.Equal("HomePage", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        // The bridge call can only be seen as the line that AndroidJavaObject.Call prints.
        Assert.Equal(bridged, Printed("android: com.unity3d.player.UnityPlayer.currentActivity.sendEnterGame()"));
        AssertNoErrors();
    }
}
