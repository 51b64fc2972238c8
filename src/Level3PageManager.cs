/*
 * Coordinates Level 3 through a static Instance that Awake sets. After loading it enters a module,
 * shows the scene lock, then starts the story coroutine. OnStart reveals the model and shirt tool
 * and starts the UI. CheckLevelComplete grants progress once all five step flags are set.
 */
using UnityEngine;

public class Level3PageManager : GamePageManager
{
    public static Level3PageManager Instance;

    [Space]
    public Level3PageUIController uiController;
    public Level3PageViewController viewController;
    public Level3PageStoryController storyController;

    void Awake()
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
        ModuleManager.Instance.EnterModule("comb1.0_core_dressup_boy");

        ShowSceneLock("Level3", () =>
        {
            storyController.StartCoroutine(storyController.ShowAnim());
        });
    }

    protected override void OnUnlockContents()
    {
        uiController.UnlockContents();
    }

    protected override void OnUnlockLevels()
    {
        uiController.UnlockLevels();
    }

    /// <summary>
    /// Called by the story controller when the intro ends.
    /// </summary>
    public void OnStart()
    {
        viewController.model.gameObject.SetActive(true);
        viewController.toolShirt.gameObject.SetActive(true);
        uiController.StartCoroutine(uiController.ShowUI());
    }

    public bool CheckLevelComplete(bool showChangeAnim = true)
    {
        if (STEP_1 && STEP_2 && STEP_3 && STEP_4 && STEP_5)
        {
            uiController.btnNext.gameObject.SetActive(true);
            // Only raises progress. With 3 saved, the level is set to 4 and saved; with 5 saved,
            // nothing is written.
            if (UnlockManager.instance.GetUnlockMapLevel() < 4)
            {
                BasePageManager.sharedData["UnlockedMap"] = 4;

                UnlockManager.instance.SetMapLevel(4);
                UnlockManager.currentLv = 4;
                UnlockManager.instance.SaveCurrentlv();
            }

            return true;
        }
        return false;
    }
}
