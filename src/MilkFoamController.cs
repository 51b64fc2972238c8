/*
 * Popup for one tool task of the Level4 page. OnStart assigns preloaded sprites and streams the
 * remaining images from streaming assets. Dropping a tool on the cup runs a chain of tweens that
 * animate the cup and fill a shared progress rate over about four seconds, then sends the tool
 * back. When the tool has returned, ToolCupBack swaps the close button for the complete button.
 * OnComplete closes the popup and, on close, updates the Level4 view and sets STEP_5 once.
 * Progress, particles and step flags all live on Level4PageManager.Instance.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class MilkFoamController : BasePopUp
{
    [Space]
    public Image bg;
    public Transform cup;
    public Transform bottle;
    public Button btnClose;
    public Button btnComplete;
    public RectTransform handTip;

    protected override void OnStart()
    {
        base.OnStart();
        bg.sprite = loadedSprite["HUGS1006/comm/popbg2.png"];
        cup.GetComponent<Image>().sprite = loadedSprite["HUGS1006/Lv4/5/cup.png"];
        // Cup frame 0 comes from the preloaded sprites. The other cup frames and the bottle images
        // are loaded later by LoadAllTexture.
        cup.GetChild(0).GetComponent<Image>().sprite = loadedSprite["HUGS1006/Lv4/5/0.png"];

        LoadAllTexture();
    }

    protected override void OnShow()
    {
        base.OnShow();
        bottle.gameObject.SetActive(true);
    }

    IEnumerator Init()
    {
        yield return new WaitForSeconds(0.5f);
    }

    public void OnHoverCup(CollisionTriggerTool tool)
    {
        // Disabling the tool and showing the block layer keeps other input out while the tween
        // chain runs. The tool is re-enabled at the end of the chain, and the block layer is
        // removed in ToolCupBack.
        tool.enabled = false;
        tool.SetDragEnable(false);
        BlockLayer.Show("HUGS1006/BlockLayer2");
        Level4PageManager.Instance.uiController.ToolProcessStart(2);

        // Three chained moves go to the same point. The first takes 0.4 s to reach the cup, and
        // the next two act as timers: 0.5 s before the mixing sound starts, then 3.5 s of mixing.
        // Their 0.5 + 3.5 = 4 s matches updateProcess's 40 ticks of 0.1 s, which start at the
        // first completion.
        tool.drager.dragTarget.DOMove(cup.transform.position, 0.4f).OnComplete(() =>
        {
            StartCoroutine(updateProcess());
            cup.GetComponent<Animator>().enabled = true;
            tool.drager.dragTarget.GetComponent<Image>().enabled = false;

            tool.drager.dragTarget.DOMove(cup.transform.position, 0.5f).OnComplete(() =>
            {
                AudioManager.Instance.PlayMusic("Tool/Liquid mixing", 1f, true, false, true);

                tool.drager.dragTarget.DOMove(cup.transform.position, 3.5f).OnComplete(() =>
                {
                    Level4PageManager.Instance.togetherParticle.transform.position = cup.transform.position;
                    Level4PageManager.Instance.togetherParticle.Play();
                    AudioManager.Instance.PlaySoundEffect("UI/shiny");

                    // Removing before adding keeps a single ToolCupBack subscription. ToolCupBack
                    // runs when BackPosition's tween ends and then unsubscribes itself.
                    tool.drager.OnTweenOverAction -= ToolCupBack;
                    tool.drager.OnTweenOverAction += ToolCupBack;
                    tool.drager.BackPosition();
                    tool.SetDragEnable(true);
                    tool.enabled = true;
                });
            });
        });
    }

    void ToolCupBack(UGUIDrag drager)
    {
        drager.OnTweenOverAction -= ToolCupBack;
        // The drag is turned off, so the tool cannot be used again in this popup.
        drager.enabled = false;
        BlockLayer.Remove();

        btnClose.gameObject.SetActive(false);
        btnComplete.gameObject.SetActive(true);
        Level4PageManager.Instance.quanpingParticle.Play();
        AudioManager.Instance.PlaySoundEffect("UI/shiny");
    }

    IEnumerator updateProcess()
    {
        // Each tick adds 0.025 every 0.1 s, so over 40 ticks the rate goes from 0 to 1.0 in 4 s.
        // The < 1 guard stops further adds once the rate reaches 1; for example, a start of 0.99
        // becomes 1.015 and then stays there.
        for (int i = 0; i < 40; i++)
        {
            yield return new WaitForSeconds(0.1f);
            if (Level4PageManager.Instance.uiController.milkFoamCompleteRate < 1)
            {
                Level4PageManager.Instance.uiController.milkFoamCompleteRate += 0.025f;
            }
        }
        // The process bar and the mixing sound stop after the loop, which is about when the tween
        // chain ends.
        Level4PageManager.Instance.uiController.ToolProcessEnd();
        AudioManager.Instance.StopMusicByPath("Tool/Liquid mixing");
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
        btnComplete.enabled = false;
    }

    public IEnumerator Complete()
    {
        yield return new WaitForSeconds(0.5f);

        // The Level4 changes are deferred to onCloseEvent, so they apply when the popup actually
        // closes after the 0.5 s delay.
        onCloseEvent.AddListener(() =>
        {
            Level4PageManager.Instance.uiController.firstBar.Find("Tool9").GetComponent<UGUIDrag>().enabled = false;
            Level4PageManager.Instance.viewController.coffeeCup.gameObject.SetActive(false);
            Level4PageManager.Instance.viewController.coffeeComplete.gameObject.SetActive(true);


            // The view swap above runs on every completion. This guard makes the reward effects,
            // the yes[4] mark and the level check happen only the first time.
            if (!Level4PageManager.Instance.STEP_5)
            {
                Level4PageManager.Instance.quanpingParticle.Play();
                Level4PageManager.Instance.STEP_5 = true;
                Level4PageManager.Instance.CheckLevelComplete();
                Level4PageManager.Instance.viewController.yes[4].gameObject.SetActive(true);
                AudioManager.Instance.PlaySoundEffect("UI/magic");
            }
        });
        Close();
    }


    public void LoadAllTexture()
    {
        string url = ResManager.streamingAssetPath + "HUGS1006/Lv4/5/bottle.png";
        StartCoroutine(LoadTexture(url, bottle.GetComponent<Image>()));
        url = ResManager.streamingAssetPath + "HUGS1006/Lv4/5/1.png";
        StartCoroutine(LoadTexture(url, cup.GetChild(1).GetComponent<Image>()));
        url = ResManager.streamingAssetPath + "HUGS1006/Lv4/5/2.png";
        StartCoroutine(LoadTexture(url, cup.GetChild(2).GetComponent<Image>()));
        url = ResManager.streamingAssetPath + "HUGS1006/Lv4/5/3.png";
        StartCoroutine(LoadTexture(url, cup.GetChild(3).GetComponent<Image>()));
        url = ResManager.streamingAssetPath + "HUGS1006/Lv4/5/4.png";
        StartCoroutine(LoadTexture(url, cup.GetChild(4).GetComponent<Image>()));
        url = ResManager.streamingAssetPath + "HUGS1006/Lv4/5/5.png";
        StartCoroutine(LoadTexture(url, cup.GetChild(5).GetComponent<Image>()));
        url = ResManager.streamingAssetPath + "HUGS1006/Lv4/5/6.png";
        StartCoroutine(LoadTexture(url, bottle.GetChild(0).GetComponent<Image>()));
        url = ResManager.streamingAssetPath + "HUGS1006/Lv4/5/7.png";
        StartCoroutine(LoadTexture(url, bottle.GetChild(1).GetComponent<Image>()));
        url = ResManager.streamingAssetPath + "HUGS1006/Lv4/5/8.png";
        StartCoroutine(LoadTexture(url, bottle.GetChild(2).GetComponent<Image>()));
        url = ResManager.streamingAssetPath + "HUGS1006/Lv4/5/9.png";
        StartCoroutine(LoadTexture(url, bottle.GetChild(3).GetComponent<Image>()));
    }

    IEnumerator LoadTexture(string url, Image sr, System.Action callBack = null)
    {
        WWW www = new WWW(url);

        yield return www;

        if (www.isDone)
        {
            // Before the new sprite is assigned, an existing unpacked sprite and its texture are
            // destroyed immediately. Packed atlas sprites are skipped, because their texture is
            // shared.
            if (sr.sprite && !sr.sprite.packed && sr.sprite.texture)
            {
                GameObject.DestroyImmediate(sr.sprite.texture, false);
                GameObject.DestroyImmediate(sr.sprite, false);
            }
            Texture2D texture = www.textureNonReadable;
            // The sprite covers the whole texture, with a centred pivot and 100 pixels per unit.
            sr.sprite = Sprite.Create(texture, new Rect(0f, 0f, texture.width, texture.height), Vector2.one * 0.5f, 100f);
        }

        if (callBack != null) callBack();

        www.Dispose();
    }

    public static MilkFoamController Show(string name, Transform scaleCenter = null)
    {
        // Instantiates the named prefab under the Middle_Anchor child of the Canvas-tagged object,
        // at unit scale and zero offset. scaleCenter is stored on the BasePopUp if the prefab has
        // one.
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
        return ct.GetComponent<MilkFoamController>();
    }

}
