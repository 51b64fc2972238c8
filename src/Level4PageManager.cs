using UnityEngine;

/// <summary>
/// Level 4 page, making coffee: no story, the tool bar comes in once the level gate opens, and map
/// level 5 unlocks when all five steps are done.
/// </summary>
public class Level4PageManager : GamePageManager
{
    public static Level4PageManager Instance;

    [Space]
    public Level4PageUIController uiController;
    public Level4PageViewController viewController;

    private void Awake()
    {
        Instance = this;
    }

    protected override void Init()
    {
        uiController.Init();
        viewController.Init();
    }

    protected override void OnLoadingRemoved()
    {
        ShowSceneLock("Level4", OnStart);
    }

    protected override void OnUnlockContents()
    {
        uiController.UnlockContents();
    }

    protected override void OnUnlockLevels()
    {
        uiController.UnlockLevels();
    }

    public void OnStart()
    {
        uiController.StartCoroutine(uiController.ShowUI());
    }

    /// <summary>
    /// All five steps must be true; the map is saved only when the unlocked level is below 5, so
    /// finishing again does not lower it.
    /// </summary>
    public bool CheckLevelComplete(bool showChangeAnim = true)
    {
        if (STEP_1 && STEP_2 && STEP_3 && STEP_4 && STEP_5)
        {
            uiController.btnNext.gameObject.SetActive(true);
            if (UnlockManager.instance.GetUnlockMapLevel() < 5)
            {
                sharedData["UnlockedMap"] = 5;
                UnlockManager.instance.SetMapLevel(5);
                UnlockManager.currentLv = 5;
                UnlockManager.instance.SaveCurrentlv();
            }
            return true;
        }
        return false;
    }
}
