/*
 * Level 6's page manager sets a static Instance, initialises its UI, view and story controllers,
 * and after loading enters a phone-message module and starts the story animation through the scene
 * lock. OnStart runs the UI intro, and CheckLevelComplete shows the next button and raises the
 * saved map unlock.
 */
using UnityEngine;

public class Level6PageManager : GamePageManager {
    public static Level6PageManager Instance;

    [Space(10)]
    public Level6PageUIController uiController;
    public Level6PageViewController viewController;
    public Level6PageStoryController storyController;

    void Awake()
    {
        // Set in Awake so other components, such as the guide pop-up, reach the controllers
        // through Instance; a later instance overwrites it.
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
		ModuleManager.Instance.EnterModule("comb1.0_minigame_phonemessage", false);

		ShowSceneLock("Level6", () => {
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
	/// Returns true and doesn't read showChangeAnim. The unlock only raises: a saved map level of 5
	/// becomes 7, while 8 is left unchanged.
	/// </summary>
	public bool CheckLevelComplete(bool showChangeAnim = true)
    {
        uiController.btnNext.gameObject.SetActive(true);
        //insert unlockedMap
        if (UnlockManager.instance.GetUnlockMapLevel() < 7)
        {
            BasePageManager.sharedData["UnlockedMap"] = 7;
            UnlockManager.instance.SetMapLevel(7);
            UnlockManager.currentLv = 7;
            UnlockManager.instance.SaveCurrentlv();
        }
        return true;
    }
}
