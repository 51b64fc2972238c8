/*
 * Popup where the player drops onto a shirt four times, each drop loading the next shirt image
 * from streaming assets. m_Index names both the bar child ("Tool" + m_Index) whose hand tip is
 * shown and the shirt image number. OnComplete waits 0.5 s, registers a close listener that
 * completes step 1 and unlocks tools 2, 3 and 5 in the page's first bar, then closes. The static
 * Show instantiates a prefab by name under the canvas's Middle_Anchor.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using DG.Tweening;

public class ShirtController : BasePopUp
{
    [Space]
    public Image bg;
    [Space]
    public Image shirt;
    public Button btnClose;
    public Button btnComplete;
    public RectTransform handTip;
    /// <summary>
    /// Trace: each drop raises the index, so drops take it 1→2→3→4, showing the tip on Tool2 to
    /// Tool4. The fourth drop reaches 5, which swaps the close button for the complete button.
    /// </summary>
    private int m_Index = 1;
    protected override void OnStart()
    {
        base.OnStart();
        bg.sprite = loadedSprite["HUGS1006/Lv7/popbg.png"];
        shirt.sprite = loadedSprite["HUGS1006/Lv3/shirt1.png"];
    }
    protected override void OnShow()
    {
        base.OnShow();
        StartCoroutine(Init());
    }

    IEnumerator Init()
    {
        yield return new WaitForSeconds(.01f);
        AudioManager.Instance.PlaySoundEffect("Level3/3. I want to keep this");
        ShowHandTip();
    }

    public void ShowHandTip()
    {
        // Find returns null if the current Tool child or its HandUITip is missing, and the next
        // line would then throw.
        Transform handTip = container.Find("Tool" + m_Index).Find("HandUITip");
        handTip.gameObject.SetActive(true);
        // The parent Tool object is activated too, so each step's tool appears along with its tip.
        handTip.parent.gameObject.SetActive(true);
    }

    public void HideHandTip()
    {
        Transform handTip = container.Find("Tool" + m_Index).Find("HandUITip");
        handTip.DOKill();
        handTip.gameObject.SetActive(false);
    }

    public void OnHoverShirt(CollisionTriggerTool tool)
    {
        tool.enabled = false;
        tool.SetDragEnable(false);
        HideHandTip();
        m_Index++;
        // For example, going from 1 to 2 loads streamingAssetPath + "HUGS1006/Lv3/shirt2.png" into
        // the shirt image.
        string url = "Lv3/shirt" + m_Index + ".png";
        StartCoroutine(LoadTexture(url, shirt));
        if (m_Index < 5)
        {
            Level3PageManager.Instance.quanpingsmallParticle.transform.position = shirt.transform.position;
            Level3PageManager.Instance.quanpingsmallParticle.Play();
            AudioManager.Instance.PlaySoundEffect("UI/shiny");
            ShowHandTip();

        }
        else
        {
            btnClose.gameObject.SetActive(false);
            btnComplete.gameObject.SetActive(true);
            Level3PageManager.Instance.quanpingParticle.Play();
            AudioManager.Instance.PlaySoundEffect("UI/shiny");
        }


    }

    public void OnBtnClose()
    {
        AudioManager.Instance.PlaySoundEffect("UI/button_common");
        // Disabling the button stops a second click before Close takes effect; OnComplete does the
        // same for its button.
        btnClose.enabled = false;
        Level3PageManager.Instance.viewController.toolShirt.gameObject.SetActive(true);
        Close();
    }

    public void OnComplete()
    {

        StartCoroutine(Complete());
        AudioManager.Instance.PlaySoundEffect("UI/button_common");
        btnComplete.enabled = false;
    }

    IEnumerator LoadTexture(string url, Image sr, System.Action callBack = null)
    {
        WWW www = new WWW(ResManager.streamingAssetPath + "HUGS1006/" + url);
        yield return www;
        if (www.isDone)
        {
            // Only a non-packed sprite with a texture is destroyed before being replaced. This
            // frees each texture loaded here while leaving atlas-packed sprites alone.
            if (sr.sprite && !sr.sprite.packed && sr.sprite.texture)
            {
                DestroyImmediate(sr.sprite.texture, false);
                DestroyImmediate(sr.sprite, false);
            }
            Texture2D t = www.textureNonReadable;
            // The sprite covers the whole texture, has a centred pivot and 100 pixels per unit,
            // and uses a full-rect mesh.
            sr.sprite = Sprite.Create(t, new Rect(0f, 0f, t.width, t.height), Vector2.one * .5f, 100, 0, SpriteMeshType.FullRect);
        }
        // The callback runs whether or not the load completed, and the request is disposed
        // afterwards.
        if (callBack != null)
        {
            callBack();
        }
        www.Dispose();
    }

    public IEnumerator Complete()
    {
        yield return new WaitForSeconds(.5f);
        // The listener is added before Close, so it runs when the popup closes. Tool1's drag is
        // disabled on every close; the step 1 reward runs only while STEP_1 is false.
        onCloseEvent.AddListener(delegate ()
        {
            Level3PageManager.Instance.uiController.firstBar.Find("Tool1").GetComponent<UGUIDrag>().enabled = false;
            if (!Level3PageManager.Instance.STEP_1)
            {
                Level3PageManager.Instance.quanpingParticle.Play();
                Level3PageManager.Instance.STEP_1 = true;
                Level3PageManager.Instance.CheckLevelComplete(true);
                Level3PageManager.Instance.viewController.yes[0].gameObject.SetActive(true);
                AudioManager.Instance.PlaySoundEffect("UI/magic");
                Transform tool2 = Level3PageManager.Instance.uiController.firstBar.Find("Tool2");
                tool2.GetComponent<UGUIDrag>().enabled = true;
                tool2.Find("Image").GetComponent<Image>().color = Color.white;
                Transform tool3 = Level3PageManager.Instance.uiController.firstBar.Find("Tool3");
                tool3.GetComponent<UGUIDrag>().enabled = true;
                tool3.Find("Image").GetComponent<Image>().color = Color.white;
                Transform tool5 = Level3PageManager.Instance.uiController.firstBar.Find("Tool5");
                tool5.GetComponent<UGUIDrag>().enabled = true;
                tool5.Find("Image").GetComponent<Image>().color = Color.white;
            }

        });
        Close();
    }

    public static ShirtController Show(string name, Transform scaleCenter = null)
    {
        // The prefab is loaded from Resources under "HUGS1006/" plus the name. The page calls
        // Show("ShirtPop", ...), so the path becomes "HUGS1006/ShirtPop". A Canvas-tagged object
        // with a Middle_Anchor child must exist.
        Transform popNew = Instantiate(Resources.Load<Transform>("HUGS1006/" + name));
        GameObject target = GameObject.FindGameObjectWithTag("Canvas");
        popNew.SetParent(target.transform.Find("Middle_Anchor"));
        // Scale and position are reset after reparenting so the popup sits centred at unit scale
        // under the anchor.
        popNew.localScale = Vector3.one;
        popNew.localPosition = Vector3.zero;

        BasePopUp pop = popNew.GetComponent<BasePopUp>();
        if (pop)
            pop.scaleCenter = scaleCenter;

        return popNew.GetComponent<ShirtController>();
    }

}
