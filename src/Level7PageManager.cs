/*
 * Manages level 7: it publishes itself through a static Instance and passes setup, unlock and
 * start hooks on to its UI, view and story controllers. The popup sets the five STEP flags, and
 * CheckLevelComplete turns them into level progress.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;


public class Level7PageManager : GamePageManager
{
    /// <summary>
    /// Assigned in Awake, so other scripts can reach it only after this object has woken; if more
    /// than one exists, the last to wake wins.
    /// </summary>
    public static Level7PageManager Instance;
    [Space]
    public Level7PageUIController uiController;

    /// <summary>
    /// 视图控制者.
    /// </summary>
    public Level7PageViewController viewController;

    /// <summary>
    /// 故事控制者.
    /// </summary>
    public Level7PageStoryController storyController;

    void Awake()
    {
        Instance = this;
    }


    protected override void Init()
    {
        uiController.Init();
        viewController.Init();
        storyController.Init();
    }

    protected override void OnLoadingRemoved()
    {
        ModuleManager.Instance.EnterModule("comb1.0_noncore_date_beach");
        ShowSceneLock("Level7", () => 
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

    public void OnStart()
    {
        uiController.StartCoroutine(uiController.ShowUI());
    }

    /// <summary>
    /// Only when all five STEP flags are set does it show the next button, set the current level to
    /// 1 and save progress.
    /// </summary>
    public bool CheckLevelComplete(bool showChangeAnim = true)
    {
        if (STEP_1 && STEP_2 && STEP_3 && STEP_4 && STEP_5)
        {
            uiController.btnNext.gameObject.SetActive(true);
            UnlockManager.currentLv = 1;
            UnlockManager.instance.SaveCurrentlv();
            UnlockManager.instance.SaveLvCompleteCount();
            return true;
        }
        return false;
    }

}
