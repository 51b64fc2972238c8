/*
 * Runs one game page. Awake publishes the page as a static singleton, and Init then sets up the
 * story, UI and view controllers in that order. After loading is removed, the page enters a module
 * and starts the story once the scene lock callback fires. When the story ends, OnStart swaps the
 * background for the model and shows the UI. CheckLevelComplete shows the next button once all six
 * step flags are set and raises the saved map unlock to 6.
 */
using UnityEngine;

public class Level5PageManager : GamePageManager
{

    public static Level5PageManager Instance;

    [Space]
    public Level5PageUIController uiController;
    public Level5PageViewController viewController;
    public Level5PageStoryController storyController;

    private void Awake()
    {
        // Other controllers reach the page through this static field, so it must be set before any
        // of them call in.
        Instance = this;
    }

    protected override void Init()
    {
        storyController.Init();
        uiController.Init();
        viewController.Init();
    }

    protected override void OnLoadingRemoved()
    {
        // add module
        ModuleManager.Instance.EnterModule("comb1.0_core_dressup", false);
        // The coroutine is started on storyController, so that controller's StopAllCoroutines in
        // OnClickSkip can cancel it.
        ShowSceneLock("Level3", ()=> {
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

    public void OnStart()
    {
        viewController.bg1.gameObject.SetActive(false);
        viewController.model.gameObject.SetActive(true);
        uiController.StartCoroutine(uiController.ShowUI());
    }

    public bool CheckLevelComplete(bool showChangeAnim = true)
    {
        if (STEP_1 && STEP_2 && STEP_3 && STEP_4 && STEP_5 && STEP_6)
        {
            uiController.btnNext.gameObject.SetActive(true);
            // The unlock only ever raises the level. For example, a stored 4 becomes 6 in shared
            // data, the manager, the static current level and the save, while a stored 8 is left
            // alone.
            if (UnlockManager.instance.GetUnlockMapLevel() < 6)
            {
                sharedData["UnlockedMap"] = 6;
                UnlockManager.instance.SetMapLevel(6);
                UnlockManager.currentLv = 6;
                UnlockManager.instance.SaveCurrentlv();
            }
            return true;
        }
        return false;
    }
}
