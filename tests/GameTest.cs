using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A fresh player for each test, its prefs in a temporary folder, its output collected. Tests type
/// the host's commands, as a player would.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly List<string> Output = new List<string>();
    readonly string m_folder = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

    protected GameTest()
    {
        Engine.Output = Output.Add;
        Messenger.Cleanup();
        BasePageManager.sharedData.Clear();
        BaseView.loadedSprite.Clear();
        AndroidJavaClass.Statics.Clear();
        UnlockManager.returnMap = false;
        UnlockManager.rateUsNum = 0;
        UnlockManager.currentPos = 0;
        UnlockManager.currentLv = 1;
        Host.Setup(m_folder);
    }

    public void Dispose()
    {
        Engine.Reset();
        if (Directory.Exists(m_folder)) Directory.Delete(m_folder, true);
    }

    /// <summary>A new start of the player on the same saved prefs.</summary>
    protected void Restart()
    {
        Engine.Reset();
        Host.Setup(m_folder);
    }

    /// <summary>From the launch page, as the player starts.</summary>
    protected void Launch()
    {
        Engine.Start();
    }

    /// <summary>Straight into a scene, with the launch page's store ids and audio path set.</summary>
    protected void StartAt(string scene)
    {
        UnlockManager.full_version = "ios.full_version";
        UnlockManager.all_content = "ios.all_content";
        UnlockManager.all_level = "ios.all_level";
        UnlockManager.no_ads = "ios.no_ads";
        AudioManager.Instance.searchPath = "HUGS1006/";
        SceneManager.LoadScene(scene);
        Engine.Step();
    }

    /// <summary>The map, with that map level saved.</summary>
    protected void StartAtMap(int mapLevel)
    {
        UnlockManager.instance.SetMapLevel(mapLevel);
        StartAt("MapPage");
    }

    protected void Run(params string[] commands)
    {
        foreach (var c in commands) Host.Execute(c);
    }

    protected GameObject Find(string name) { return Host.Find(name); }

    protected T Get<T>(string name) where T : Component { return Find(name).GetComponent<T>(); }

    protected string Scene { get { return SceneManager.GetActiveScene().name; } }

    protected bool Printed(string line) { return Output.Any(o => o.Contains(line)); }

    protected int Count(string line) { return Output.Count(o => o.Contains(line)); }

    protected void AssertNoErrors() { Assert.Empty(Engine.Errors); }
}
