/*
 * Entry point of the level 2 page. Awake publishes the static Instance that the other level 2
 * controllers use. Init sets the background and initialises the story, UI and view controllers in
 * that order. After loading, the page enters its module and plays the intro once the scene lock
 * finishes. CheckLevelComplete shows the next button once all five steps are set.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DG.Tweening;

public class Level2PageManager : GamePageManager
{
    public static Level2PageManager Instance;

    [Space]
    public Level2PageUIController uiController;
    public Level2PageViewController viewController;
    public Level2PageStoryController storyController;

    private void Awake()
    {
        Instance = this;
    }

    protected override void Init()
    {
        storyController.bg.sprite = BasePageManager.loadedSprite["HUGS1006/Lv2/bg.png"];

        storyController.Init();
        uiController.Init();
        viewController.Init();
    }
    protected override void OnLoadingRemoved()
    {
        ModuleManager.Instance.EnterModule("comb1.0_noncore_clean_clothes", false);
        // The story intro starts only in the scene-lock callback, after the lock has been shown.
        ShowSceneLock("Level2", () => {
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
        viewController.model.gameObject.SetActive(true);
        uiController.StartCoroutine(uiController.ShowUI());
    }

    public bool CheckLevelComplete(bool showChangeAnim = true)
    {
        if (STEP_1 && STEP_2 && STEP_3 && STEP_4 && STEP_5)
        {
            uiController.btnNext.gameObject.SetActive(true);

            // The saved map unlock is only ever raised to 3, never lowered, and the current level
            // is then saved as 3.
            if( UnlockManager.instance.GetUnlockMapLevel() < 3)
			{
				BasePageManager.sharedData["UnlockedMap"] = 3;
				UnlockManager.instance.SetMapLevel(3);
				UnlockManager.currentLv = 3;
        		UnlockManager.instance.SaveCurrentlv();
			}



            return true;
        }

        return false;
    }

}
