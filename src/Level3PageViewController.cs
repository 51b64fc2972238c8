/*
 * Handles drops of drag tools onto targets in the dressing scene. Each OnHover handler disables
 * the CollisionTriggerTool and its dragging, then starts a coroutine. After 0.1 s the coroutine
 * shows the block layer, changes the target sprites, hides the dragged image, hooks a matching
 * Tool*Back callback onto the dragger's OnTweenOverAction and sends the dragger home with
 * BackPosition. When that return tween ends, the callback unhooks itself and removes the block
 * layer. It then either opens a popup or, if the step flag on Level3PageManager is still false,
 * sets the flag, plays effects, calls CheckLevelComplete and shows a yes marker.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.EventSystems;
using DG.Tweening;

public class Level3PageViewController : BaseView
{
    [Space]
    public SpriteRenderer bg;
    [Space]
    public SpriteRenderer basket;
    [Space]
    public SpriteRenderer shirt1, shirt2, trousers1, trousers2, tie1, tie2, shoes1, shoes2;
    [Space]
    public SpriteRenderer vest;
    public Transform model;
    public Transform toolShirt;
    /// <summary>
    /// Markers are indexed by step minus one: yes[1] for STEP_2, yes[2] for STEP_3, yes[4] for
    /// STEP_5, and ShirtController uses yes[0] for STEP_1.
    /// </summary>
    public Transform[] yes;

    public void Init()
    {
        bg.sprite = BasePageManager.loadedSprite["HUGS1006/Lv3/bg.jpg"];
        // toolShirt starts on top of the first shirt sprite.
        toolShirt.position = shirt1.transform.position;
    }

    public void ShowLisa()
    {
    }

    public void OnHoverBasket(CollisionTriggerTool tool)
    {
        tool.enabled = false;
        tool.SetDragEnable(false);
        StartCoroutine(HoverBasketBack(tool));
    }

    void ToolBasketBack(UGUIDrag drager)
    {
        // The callback unhooks itself, so it runs once per drop; HoverBasketBack hooks it again on
        // each new drop.
        drager.OnTweenOverAction -= ToolBasketBack;
        drager.enabled = false;
        // The image hidden at 173 during the return tween is shown again once the dragger is home.
        drager.dragTarget.GetComponent<Image>().enabled = true;
        BlockLayer.Remove();

        // A basket drop hands play over to toolShirt. Its dragging is enabled, and the hand tip
        // loops a 2 s move toward the basket forever until OnHoverBasket2 kills it.
        toolShirt.GetComponent<UGUIDrag>().enabled = true;
        if (Level3PageManager.Instance.uiController.handTip)
        {
            Level3PageManager.Instance.uiController.handTip.gameObject.SetActive(true);
            Level3PageManager.Instance.uiController.handTip.DOMove(basket.transform.position, 2).SetLoops(-1);
        }
    }

    IEnumerator HoverBasketBack(CollisionTriggerTool tool)
    {
        yield return new WaitForSeconds(.1f);
        BlockLayer.Show("HUGS1006/BlockLayer2");
        basket.enabled = true;
        tool.drager.dragTarget.GetComponent<Image>().enabled = false;
        // Removing before adding keeps at most one subscription, so repeated drops cannot make the
        // callback run several times.
        tool.drager.OnTweenOverAction -= ToolBasketBack;
        tool.drager.OnTweenOverAction += ToolBasketBack;
        tool.drager.BackPosition();
        tool.SetDragEnable(true);
        tool.enabled = true;

    }

    public void OnHoverBasket2(CollisionTriggerTool tool)
    {
        if (Level3PageManager.Instance.uiController.handTip)
        {
            // The hand tip loop started in ToolBasketBack has no end of its own, so it is killed
            // here before the tip is hidden.
            Level3PageManager.Instance.uiController.handTip.DOKill();
            Level3PageManager.Instance.uiController.handTip.gameObject.SetActive(false);
        }
        tool.enabled = false;
        tool.SetDragEnable(false);
        StartCoroutine(HoverBasket2Back(tool));
    }

    void ToolBasket2Back(UGUIDrag drager)
    {

        drager.OnTweenOverAction -= ToolBasket2Back;
        BlockLayer.Remove();
        // The whole dragger is deactivated, so it cannot be dropped again while the shirt popup is
        // open. The popup's close button reactivates viewController.toolShirt.
        drager.gameObject.SetActive(false);
        drager.dragTarget.GetComponent<Image>().enabled = true;
        // The tie child image, hidden at 210 together with the main image, is restored here.
        drager.dragTarget.Find("tie").GetComponent<Image>().enabled = true;
        ShirtController.Show("ShirtPop", null);
    }

    IEnumerator HoverBasket2Back(CollisionTriggerTool tool)
    {
        yield return new WaitForSeconds(.1f);
        BlockLayer.Show("HUGS1006/BlockLayer2");
        tool.drager.dragTarget.GetComponent<Image>().enabled = false;
        tool.drager.dragTarget.Find("tie").GetComponent<Image>().enabled = false;
        tool.drager.OnTweenOverAction -= ToolBasket2Back;
        tool.drager.OnTweenOverAction += ToolBasket2Back;
        tool.drager.BackPosition();
        tool.SetDragEnable(true);
        tool.enabled = true;

    }

    public void OnHoverShirt(CollisionTriggerTool tool)
    {
        tool.enabled = false;
        tool.SetDragEnable(false);
        StartCoroutine(HoverShirtBack(tool));
    }

    void ToolShirtBack(UGUIDrag drager)
    {

        drager.OnTweenOverAction -= ToolShirtBack;
        drager.enabled = false;
        drager.dragTarget.GetComponent<Image>().enabled = true;
        BlockLayer.Remove();
        // The flag makes the reward run only on the first drop; later drops still swap the sprites
        // in HoverShirtBack. The reward also unlocks Tool4 in the first bar by enabling its drag
        // and turning its image white.
        if (!Level3PageManager.Instance.STEP_2)
        {
            Level3PageManager.Instance.quanpingParticle.Play();
            Level3PageManager.Instance.STEP_2 = true;
            Level3PageManager.Instance.CheckLevelComplete(true);
            Level3PageManager.Instance.viewController.yes[1].gameObject.SetActive(true);
            AudioManager.Instance.PlaySoundEffect("UI/magic");
            Transform tool4 = Level3PageManager.Instance.uiController.firstBar.Find("Tool4");
            tool4.GetComponent<UGUIDrag>().enabled = true;
            tool4.Find("Image").GetComponent<Image>().color = Color.white;
        }
    }

    IEnumerator HoverShirtBack(CollisionTriggerTool tool)
    {
        yield return new WaitForSeconds(.1f);
        BlockLayer.Show("HUGS1006/BlockLayer2");
        // The second shirt and tie are shown over the model; unlike the trousers and shoes, the
        // first sprite is not disabled.
        shirt2.enabled = true;
        tie2.enabled = true;
        tool.drager.dragTarget.GetComponent<Image>().enabled = false;
        tool.drager.OnTweenOverAction -= ToolShirtBack;
        tool.drager.OnTweenOverAction += ToolShirtBack;
        tool.drager.BackPosition();
        tool.SetDragEnable(true);
        tool.enabled = true;

    }

    public void OnHoverTrousers(CollisionTriggerTool tool)
    {
        tool.enabled = false;
        tool.SetDragEnable(false);
        StartCoroutine(HoverTrousersBack(tool));
    }

    void ToolTrousersBack(UGUIDrag drager)
    {

        drager.OnTweenOverAction -= ToolTrousersBack;
        drager.enabled = false;
        drager.dragTarget.GetComponent<Image>().enabled = true;
        BlockLayer.Remove();
        if (!Level3PageManager.Instance.STEP_3)
        {
            Level3PageManager.Instance.quanpingParticle.Play();
            Level3PageManager.Instance.STEP_3 = true;
            Level3PageManager.Instance.CheckLevelComplete(true);
            Level3PageManager.Instance.viewController.yes[2].gameObject.SetActive(true);
            AudioManager.Instance.PlaySoundEffect("UI/magic");
        }
    }

    IEnumerator HoverTrousersBack(CollisionTriggerTool tool)
    {
        yield return new WaitForSeconds(.1f);
        BlockLayer.Show("HUGS1006/BlockLayer2");
        trousers1.enabled = false;
        trousers2.enabled = true;
        tool.drager.dragTarget.GetComponent<Image>().enabled = false;
        tool.drager.OnTweenOverAction -= ToolTrousersBack;
        tool.drager.OnTweenOverAction += ToolTrousersBack;
        tool.drager.BackPosition();
        tool.SetDragEnable(true);
        tool.enabled = true;

    }

    public void OnHoverVest(CollisionTriggerTool tool)
    {
        tool.enabled = false;
        tool.SetDragEnable(false);
        StartCoroutine(HoverVestBack(tool));
    }

    /// <summary>
    /// Unlike the other callbacks, this one leaves the dragger enabled and its image untouched. It
    /// opens the vest popup on every drop.
    /// </summary>
    void ToolVestBack(UGUIDrag drager)
    {
        drager.OnTweenOverAction -= ToolVestBack;
        BlockLayer.Remove();
        VestController.Show("VestPop", null);
    }

    IEnumerator HoverVestBack(CollisionTriggerTool tool)
    {
        yield return new WaitForSeconds(.1f);
        BlockLayer.Show("HUGS1006/BlockLayer2");
        tool.drager.OnTweenOverAction -= ToolVestBack;
        tool.drager.OnTweenOverAction += ToolVestBack;
        tool.drager.BackPosition();
        tool.SetDragEnable(true);
        tool.enabled = true;

    }

    public void OnHoverShoes(CollisionTriggerTool tool)
    {
        tool.enabled = false;
        tool.SetDragEnable(false);
        StartCoroutine(HoverShoesBack(tool));
    }

    void ToolShoesBack(UGUIDrag drager)
    {

        drager.OnTweenOverAction -= ToolShoesBack;
        drager.enabled = false;
        drager.dragTarget.GetComponent<Image>().enabled = true;
        BlockLayer.Remove();
        // STEP_5 maps to yes[4]. Index 3 is not set anywhere in this class.
        if (!Level3PageManager.Instance.STEP_5)
        {
            Level3PageManager.Instance.quanpingParticle.Play();
            Level3PageManager.Instance.STEP_5 = true;
            Level3PageManager.Instance.CheckLevelComplete(true);
            Level3PageManager.Instance.viewController.yes[4].gameObject.SetActive(true);
            AudioManager.Instance.PlaySoundEffect("UI/magic");
        }
    }

    IEnumerator HoverShoesBack(CollisionTriggerTool tool)
    {
        yield return new WaitForSeconds(.1f);
        BlockLayer.Show("HUGS1006/BlockLayer2");
        // The trousers and shoes coroutines swap sprite 1 for sprite 2, so both enabled flags
        // matter.
        shoes1.enabled = false;
        shoes2.enabled = true;
        tool.drager.dragTarget.GetComponent<Image>().enabled = false;
        tool.drager.OnTweenOverAction -= ToolShoesBack;
        tool.drager.OnTweenOverAction += ToolShoesBack;
        tool.drager.BackPosition();
        tool.SetDragEnable(true);
        tool.enabled = true;

    }
}
