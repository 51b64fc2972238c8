/*
 * OnShow brings up the hand tip. When the dragged vest tool reaches the model, OnHoverVest turns
 * the tool off, hides its dragged vest, shows the vest on the model with a particle burst and
 * swaps the close button for the complete button. OnComplete starts Complete, which waits 0.5 s,
 * registers a close listener and closes the pop-up. The listener then updates the level page once
 * the pop-up is gone.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using DG.Tweening;

/// <summary>
/// Level 3's vest pop-up: the vest dropped on the model puts it on, and Complete finishes step 4 and
/// dresses the model in the level. Close gives the vest tool back and finishes nothing.
/// </summary>
public class VestController : BasePopUp
{
    [Space]
    public Image bg;
    [Space]
    public Image vest;
    public Button btnClose;
    public Button btnComplete;
    public RectTransform handTip;

    protected override void OnStart()
    {
        base.OnStart();
        bg.sprite = loadedSprite["HUGS1006/Lv7/popbg.png"];
    }

    protected override void OnShow()
    {
        base.OnShow();
        handTip.gameObject.SetActive(true);
    }

    public void OnHoverVest(CollisionTriggerTool tool)
    {
        tool.enabled = false;
        tool.SetDragEnable(false);
        handTip.DOKill();
        handTip.gameObject.SetActive(false);
        tool.drager.dragTarget.gameObject.SetActive(false);
        vest.gameObject.SetActive(true);
        Level3PageManager.Instance.quanpingsmallParticle.transform.position = vest.transform.position;
        Level3PageManager.Instance.quanpingsmallParticle.Play();
        AudioManager.Instance.PlaySoundEffect("UI/shiny");
        // With the close button gone, the player can leave only through Complete.
        btnClose.gameObject.SetActive(false);
        btnComplete.gameObject.SetActive(true);
    }

    public void OnBtnClose()
    {
        AudioManager.Instance.PlaySoundEffect("UI/button_common");
        btnClose.enabled = false;
        Close();
    }

    public void OnComplete()
    {
        StartCoroutine(Complete());
        AudioManager.Instance.PlaySoundEffect("UI/button_common");
        // A disabled Button ignores clicks, so the half-second wait cannot be started twice.
        btnComplete.enabled = false;
    }

    /// <summary>
    /// The step reward plays once the pop-up has closed; Tool4 is the vest tool.
    /// </summary>
    public IEnumerator Complete()
    {
        yield return new WaitForSeconds(.5f);
        // Added on every completion, but the reward inside is guarded by STEP_4, so it plays only
        // the first time step 4 is finished.
        onCloseEvent.AddListener(delegate ()
        {
            Level3PageManager.Instance.uiController.firstBar.Find("Tool4").GetComponent<UGUIDrag>().enabled = false;
            Level3PageManager.Instance.viewController.vest.enabled = true;
            if (!Level3PageManager.Instance.STEP_4)
            {
                Level3PageManager.Instance.quanpingParticle.Play();
                Level3PageManager.Instance.STEP_4 = true;
                Level3PageManager.Instance.CheckLevelComplete(true);
                // Index 3 is the tick for step 4.
                Level3PageManager.Instance.viewController.yes[3].gameObject.SetActive(true);
                AudioManager.Instance.PlaySoundEffect("UI/magic");
            }
        });
        Close();
    }

    public static VestController Show(string name, Transform scaleCenter = null)
    {
        VestController pop = Show<VestController>(name);
        pop.scaleCenter = scaleCenter;
        return pop;
    }
}
