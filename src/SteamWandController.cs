/*
 * Popup for the milk foam task of the Level4 page. Dropping a tool on the cup reveals the cup and
 * milk and sends the tool back. Once the tool is back, ToolCupBack enables the switch and starts a
 * hand hint. Pressing the switch fades the foam in over 6 s while updateProcess fills the shared
 * steamWandCompleteRate, then offers the complete button. Completing closes the popup and, on
 * close, disables Tool3 and loads the coffee maker view. The first time only, it also sets STEP_2
 * and unlocks Tool4.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class SteamWandController : BasePopUp
{
    [Space]
    public Image bg;
    [Space]
    public Image machine;
    [Space]
    public Image switchoff;
    [Space]
    public Image switchon;
    [Space]
    public Image cupbottom;
    [Space]
    public Image cup;
    [Space]
    public Image milk;
    [Space]
    public Image milkForm;
    public Button btnSwitch;
    public Button btnClose;
    public Button btnComplete;
    public RectTransform handTip;

    protected override void OnStart()
    {
        base.OnStart();
        bg.sprite = loadedSprite["HUGS1006/comm/popbg2.png"];
        machine.sprite = loadedSprite["HUGS1006/Lv4/2/machine.png"];
        cupbottom.sprite = loadedSprite["HUGS1006/Lv4/2/bottom.png"];
        switchoff.sprite = loadedSprite["HUGS1006/Lv4/2/switchoff.png"];
        switchon.sprite = loadedSprite["HUGS1006/Lv4/2/switchon.png"];
        cup.sprite = loadedSprite["HUGS1006/Lv4/2/cup.png"];
        milk.sprite = loadedSprite["HUGS1006/Lv4/2/milk.png"];
        milkForm.sprite = loadedSprite["HUGS1006/Lv4/2/milkfoam.png"];

        // Shared progress is reset each time the popup starts, so every new instance fills from 0.
        Level4PageManager.Instance.uiController.steamWandCompleteRate = 0;
    }

    protected override void OnShow()
    {
        base.OnShow();
    }

    IEnumerator Init()
    {
        yield return new WaitForSeconds(2.0f);
    }

    public void OnHoverCup(CollisionTriggerTool tool)
    {
        tool.enabled = false;
        tool.SetDragEnable(false);
        BlockLayer.Show("HUGS1006/BlockLayer2");

        tool.drager.dragTarget.DOMove(cup.transform.position, 0.4f).OnComplete(() =>
        {
            // Enabling the cup, bottom and milk images as the tool's own image is hidden makes the
            // filled cup appear in place of the tool.
            cup.enabled = true;
            cupbottom.enabled = true;
            milk.enabled = true;
            tool.drager.dragTarget.GetComponent<Image>().enabled = false;

            Level4PageManager.Instance.togetherParticle.transform.position = cup.transform.position;
            Level4PageManager.Instance.togetherParticle.Play();
            AudioManager.Instance.PlaySoundEffect("UI/shiny");

            tool.drager.OnTweenOverAction -= ToolCupBack;
            tool.drager.OnTweenOverAction += ToolCupBack;
            tool.drager.BackPosition();
            tool.SetDragEnable(true);
            tool.enabled = true;
        });
    }

    private void ToolCupBack(UGUIDrag drager)
    {
        // Runs once when the tool's return tween ends, then unsubscribes. The block layer is
        // lifted here rather than when the tool lands.
        drager.OnTweenOverAction -= ToolCupBack;
        drager.enabled = false;
        BlockLayer.Remove();

        btnSwitch.enabled = true;
        if (handTip)
        {
            handTip.gameObject.SetActive(true);
            // The hint rotates toward 20 degrees and loops indefinitely. OnBtnSwitch only hides
            // it.
            handTip.DORotate(new Vector3(0, 0, 20), 1).SetLoops(-1);
        }
    }

    public void OnBtnSwitch()
    {
        handTip.gameObject.SetActive(false);
        // The switch is disabled so the 6 s process can start only once.
        btnSwitch.enabled = false;
        switchoff.enabled = false;
        switchon.enabled = true;
        Level4PageManager.Instance.uiController.ToolProcessStart(1);
        StartCoroutine(updateProcess());
        AudioManager.Instance.PlayMusic("Tool/milkffoam", 1f, true, false, true);

        // The foam fade acts as the task's timer and lasts 6 s. Meanwhile updateProcess adds 0.02
        // × 50 = 1.0 over 5 s, so the rate is full about a second before the complete button
        // appears.
        milkForm.DOFade(1f, 6f).OnComplete(() =>
        {
            btnClose.gameObject.SetActive(false);
            btnComplete.gameObject.SetActive(true);
            Level4PageManager.Instance.quanpingParticle.Play();
            AudioManager.Instance.PlaySoundEffect("UI/shiny");
            Level4PageManager.Instance.uiController.ToolProcessEnd();
            AudioManager.Instance.StopMusicByPath("Tool/milkffoam");
        });
    }

    IEnumerator updateProcess()
    {
        for (int i = 0; i < 50; i++)
        {
            yield return new WaitForSeconds(0.1f);
            if (Level4PageManager.Instance.uiController.steamWandCompleteRate < 1)
            {
                Level4PageManager.Instance.uiController.steamWandCompleteRate += 0.02f;
            }
        }
    }

    public void OnBtnClose()
    {
        // Closing early ends the process bar and the loop sound. Otherwise they stop only when the
        // foam fade completes.
        Level4PageManager.Instance.uiController.ToolProcessEnd();
        AudioManager.Instance.StopMusicByPath("Tool/milkffoam");
        AudioManager.Instance.PlaySoundEffect("UI/button_common");
        btnClose.enabled = false;
        Close();
    }

    public void OnComplete()
    {
        StartCoroutine(Complete());
        AudioManager.Instance.PlaySoundEffect("UI/button_common");
        btnComplete.enabled = false;
    }

    public IEnumerator Complete()
    {
        yield return new WaitForSeconds(0.5f);

        onCloseEvent.AddListener(() =>
        {
            // Tool3 is disabled on every completion. The STEP_2 block below runs once: it marks
            // yes[1] and enables Tool4 with its icon reset to white.
            Level4PageManager.Instance.uiController.firstBar.Find("Tool3").GetComponent<UGUIDrag>().enabled = false;
            Level4PageManager.Instance.viewController.cup.enabled = false;
            Level4PageManager.Instance.viewController.LoadCoffeeMaker();

            if (!Level4PageManager.Instance.STEP_2)
            {
                Level4PageManager.Instance.quanpingParticle.Play();
                Level4PageManager.Instance.STEP_2 = true;
                Level4PageManager.Instance.CheckLevelComplete();
                Level4PageManager.Instance.viewController.yes[1].gameObject.SetActive(true);
                AudioManager.Instance.PlaySoundEffect("UI/magic");

                Transform tfm = Level4PageManager.Instance.uiController.firstBar.Find("Tool4");
                tfm.GetComponent<UGUIDrag>().enabled = true;
                tfm.Find("Image").GetComponent<Image>().color = Color.white;
            }
        });
        Close();
    }

    public static SteamWandController Show(string name, Transform scaleCenter = null)
    {
        // Instantiates the named prefab under the Middle_Anchor child of the Canvas-tagged object,
        // at unit scale and zero offset. It returns the prefab's SteamWandController component.
        Transform ct = Instantiate(Resources.Load<Transform>("HUGS1006/" + name));
        GameObject canvas = GameObject.FindGameObjectWithTag("Canvas");
        ct.SetParent(canvas.transform.Find("Middle_Anchor"));
        ct.localScale = Vector3.one;
        ct.localPosition = Vector3.zero;

        BasePopUp bp = ct.GetComponent<BasePopUp>();
        if (bp)
        {
            bp.scaleCenter = scaleCenter;
        }
        return ct.GetComponent<SteamWandController>();
    }
}
