/*
 * Map page hooks for the shared page manager: setup and unlocks go to MapUIController. Once the
 * loading overlay is gone it enters the map module, sets returnMap so later map loads may show an
 * interstitial, lowers music and shows the UI.
 */
using UnityEngine;

public class MapPageManager : GamePageManager
{
    public static MapPageManager Instance;
    [Space(20)]
    public MapUIController uiController;

    void Awake()
    {
        Instance = this;
    }

    protected override void Init()
    {
        uiController.Init();
    }

    protected override void OnUnlockLevels()
    {
        uiController.UnlockLevels();
    }

    protected override void OnLoadingRemoved()
    {
        ModuleManager.Instance.EnterModule("comb1.0_map");
        UnlockManager.returnMap = true;
        AudioManager.Instance.bgMusicVolume = 0.5f;
        uiController.StartCoroutine(uiController.ShowUI());
        // Rate-us appears when the count before incrementing is a nonzero multiple of 3 and the
        // player has not rated yet.
        if (UnlockManager.rateUsNum != 0 && UnlockManager.rateUsNum % 3 == 0 && !UnlockManager.instance.GetRateused())
        {
            BasePopUp.Show<RateUsPopUp>("RateUsPopUp");
        }
        UnlockManager.rateUsNum++;
    }
}
