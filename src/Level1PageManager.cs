/*
 * Coordinates level 1. It exposes itself through the static Instance for its story, UI and view
 * controllers and initialises them in that order. It starts the story on the story controller and
 * passes unlock events to the UI.
 */
using DG.Tweening;
using UnityEngine;

public class Level1PageManager : GamePageManager
{
    public static Level1PageManager Instance;

    [Space]
    public Level1PageUIController uiController;
    public Level1PageViewController viewController;
    public Level1PageStoryController storyController;

    private void Awake()
    {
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
        ModuleManager.Instance.EnterModule("comb1.0_core_clean_room", false);

        // The coroutine runs on storyController, so that controller's StopAllCoroutines in
        // OnClickSkip can stop it.
        storyController.StartCoroutine(storyController.ShowAnim());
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
    /// When all five steps are done, the next button appears. Map level 2 and current level 2 are
    /// saved only if the unlocked map level is below 2, so replaying never lowers saved progress.
    /// </summary>
    public bool CheckLevelComplete(bool showChangeAnim = true)
    {
        if (STEP_1 && STEP_2 && STEP_3 && STEP_4 && STEP_5)
        {
            uiController.btnNext.gameObject.SetActive(true);

            if (UnlockManager.instance.GetUnlockMapLevel() < 2)
            {
                sharedData["UnlockedMap"] = 2;
                UnlockManager.instance.SetMapLevel(2);

                UnlockManager.currentLv = 2;
                UnlockManager.instance.SaveCurrentlv();
            }

            return true;
        }
        return false;
    }

}
