/*
 * Runs a gift-unwrapping popup in which dragged tools change the scene in stages: scissors cut the
 * ribbon twice, a knife scratches the wrapping twice, the cover and box slide away to reveal a
 * music box, the doll is dropped in, a paper pattern is picked and a key is wound. Each OnHover
 * handler locks the tool and screen, tweens the tool onto its target and applies the change. When
 * a stage ends, a back handler is subscribed to the drager's OnTweenOverAction and runs there.
 * Back handlers set the Level7PageManager STEP flags, show tick marks and enable the next toolbar
 * tool. Completion moves the music box out of the popup and starts the story animation when the
 * popup closes.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GiftController : BasePopUp
{

    [Space]
    public Image bg;
    [Space]
    public Image paper;
    [Space]
    public Image key1;
    [Space]
    public Image key2;

    public Transform dollAni;

    public RectTransform box1;
    public RectTransform box2;

    public RectTransform cover;
    public RectTransform ribbon1;
    public RectTransform ribbon2;
    public RectTransform ribbon3;
    public RectTransform scratch1;
    public RectTransform scratch2;

    public RectTransform musicbox;
    public RectTransform musicbox1;
    public RectTransform musicbox2;
    public RectTransform musicboxshadow;

    public RectTransform doll;

    public RectTransform arrow;

    public Button btnClose;
    public Button btnComplete;

    /// <summary>
    /// Counts ribbon cuts starting at 1, so 1 means ribbon1 is still showing; after the second cut
    /// it reaches 3, which ends the scissors stage.
    /// </summary>
    private int m_ribbonIndex = 1;
    /// <summary>
    /// Counts knife scratches the same way as m_ribbonIndex: it starts at 1 and the stage ends when
    /// it reaches 3.
    /// </summary>
    private int m_scratchIndex = 1;

    /// <summary>
    /// One-based index of the chosen paper pattern; 0 means nothing is chosen yet, so there is no
    /// earlier highlight to clear.
    /// </summary>
    private int m_SelectIndex = 0;

    public RectTransform handTip;

    protected override void OnStart()
    {
        base.OnStart();
        bg.sprite = loadedSprite["HUGS1006/Lv7/popbg2.png"];
    }

    protected override void OnShow()
    {
        base.OnShow();
        StartCoroutine(Init());
    }

    IEnumerator Init()
    {
        yield return new WaitForSeconds(0.01f);
    }

    public void OnHoverScissors(CollisionTriggerTool tool)
    {
        // The tool and its dragging are switched off so no second hover can start while the tweens
        // run; both are switched back on at the end of the inner callback.
        tool.enabled = false;
        tool.SetDragEnable(false);
        Transform col = tool.currentCollider.transform;
        // The block layer holds off other input. On the final cut it is not removed here but in
        // ToolScissorsBack, after the tool has returned.
        BlockLayer.Show("HUGS1006/BlockLayer2");
        // The tool first snaps to the collider's first child. It then swaps to its child image for
        // the cutting pose, and a second move to the same point serves as a 0.4 second hold before
        // the cut takes effect.
        tool.drager.dragTarget.DOMove(col.GetChild(0).position, 0.4f).OnComplete(() =>
        {
            tool.drager.dragTarget.GetComponent<Image>().enabled = false;
            tool.drager.dragTarget.GetChild(0).GetComponent<Image>().enabled = true;
            AudioManager.Instance.PlaySoundEffect("Tool/scissor2", 1, 0, true);

            tool.drager.dragTarget.DOMove(col.GetChild(0).position, 0.4f).OnComplete(() =>
            {
                // The first cut swaps ribbon1 for ribbon2, and any later cut swaps ribbon2 for
                // ribbon3.
                if (m_ribbonIndex == 1)
                {
                    ribbon1.gameObject.SetActive(false);
                    ribbon2.gameObject.SetActive(true);
                }
                else
                {
                    ribbon2.gameObject.SetActive(false);
                    ribbon3.gameObject.SetActive(true);
                }

                m_ribbonIndex++;

                tool.drager.dragTarget.GetComponent<Image>().enabled = true;
                tool.drager.dragTarget.GetChild(0).GetComponent<Image>().enabled = false;
                Level7PageManager.Instance.togetherParticle.transform.position = col.position;
                Level7PageManager.Instance.togetherParticle.Play();
                AudioManager.Instance.PlaySoundEffect("UI/shiny", 1, 0, true);

                // Example: the index goes from 1 to 2 on the first cut, so the block layer is
                // removed at once. On the second cut it reaches 3 and ToolScissorsBack is hooked
                // instead. Removing the handler before adding it keeps it from being registered
                // twice.
                if (m_ribbonIndex == 3)
                {
                    tool.drager.OnTweenOverAction -= ToolScissorsBack;
                    tool.drager.OnTweenOverAction += ToolScissorsBack;
                }
                else
                {
                    BlockLayer.Remove();
                }

                tool.drager.BackPosition();
                tool.SetDragEnable(true);
                tool.enabled = true;
            });
        });
    }

    /// <summary>
    /// Unhooks itself so it runs once, then turns the drager off so the scissors can't be used
    /// again. Only the first time STEP_1 is unset does it mark the step, show tick yes[1] and
    /// unlock Tool2 by enabling its drag and turning its icon white.
    /// </summary>
    private void ToolScissorsBack(UGUIDrag drager)
    {
        
        drager.OnTweenOverAction -= ToolScissorsBack;
        BlockLayer.Remove();
        drager.enabled = false;

        if (!Level7PageManager.Instance.STEP_1)
        {
            Level7PageManager.Instance.quanpingParticle.Play();
            Level7PageManager.Instance.STEP_1 = true;
            Level7PageManager.Instance.viewController.yes[1].gameObject.SetActive(true);

            AudioManager.Instance.PlaySoundEffect("UI/magic", 1, 0, true);

            Transform newBtn = Level7PageManager.Instance.uiController.firstBar.Find("Tool2");
            newBtn.GetComponent<UGUIDrag>().enabled = true;
            newBtn.Find("Image").GetComponent<Image>().color = Color.white;
        }
    }

    public void OnHoverKnife(CollisionTriggerTool tool)
    {
        tool.enabled = false;
        tool.SetDragEnable(false);

        Transform col = tool.currentCollider.transform;
        BlockLayer.Show("HUGS1006/BlockLayer2");
        // The tool turns to the first child's angle and then moves from the first child to the
        // second, which traces the cut stroke.
        tool.drager.dragTarget.DORotate(col.GetChild(0).localEulerAngles, 0.4f);
        tool.drager.dragTarget.DOMove(col.GetChild(0).position, 0.4f).OnComplete(() =>
        {

            AudioManager.Instance.PlaySoundEffect("Tool/cut paper", 1, 0, true);
            tool.drager.dragTarget.DOMove(col.GetChild(1).position, 0.4f).OnComplete(() =>
            {

                // A collider named scratchcollider1 reveals scratch1, and a collider with any
                // other name reveals scratch2.
                if (col.name == "scratchcollider1")
                {
                    scratch1.gameObject.SetActive(true);

                }
                else
                {
                    scratch2.gameObject.SetActive(true);
                }

                m_scratchIndex++;

                // The collider is hidden so the same spot can't be cut twice; the count reaches 3
                // only after two different colliders are cut.
                col.gameObject.SetActive(false);
                Level7PageManager.Instance.togetherParticle.transform.position = col.position;
                Level7PageManager.Instance.togetherParticle.Play();
                AudioManager.Instance.PlaySoundEffect("UI/shiny", 1, 0, true);

                if (m_scratchIndex == 3)
                {
                    tool.drager.OnTweenOverAction -= ToolKnifeBack;
                    tool.drager.OnTweenOverAction += ToolKnifeBack;
                }
                else
                {
                    BlockLayer.Remove();
                }


                tool.drager.BackPosition();
                tool.SetDragEnable(true);
                tool.enabled = true;
            });
        });
    }

    /// <summary>
    /// Keeps the block layer up until the reveal finishes. The cover turns to -45 degrees while
    /// sliding to world x 6, and then the music box rises to local y 350. It drops to -100 over 1.5
    /// seconds while both box halves slide off. When the drop ends, the boxes are hidden, input is
    /// freed and Tool3 is unlocked.
    /// </summary>
    private void ToolKnifeBack(UGUIDrag drager)
    {
        
        drager.OnTweenOverAction -= ToolKnifeBack;
        drager.enabled = false;

        if (!Level7PageManager.Instance.STEP_2)
        {
            Level7PageManager.Instance.quanpingParticle.Play();
            Level7PageManager.Instance.STEP_2 = true;
            Level7PageManager.Instance.viewController.yes[2].gameObject.SetActive(true);

            AudioManager.Instance.PlaySoundEffect("UI/magic", 1, 0, true);
        }

        cover.DORotate(new Vector3(0f, 0f, -45f), 1f);
        cover.DOMoveX(6f, 1f).OnComplete(() =>
        {
            AudioManager.Instance.PlaySoundEffect("Level7/2. Wow, what is it", 1, 0, true);
            cover.gameObject.SetActive(false);
            musicbox.DOLocalMoveY(350f, 1f).OnComplete(() =>
            {
                musicboxshadow.gameObject.SetActive(true);
                musicbox.DOLocalMoveY(-100f, 1.5f).OnComplete(() =>
                {
                    box1.gameObject.SetActive(false);
                    box2.gameObject.SetActive(false);
                    BlockLayer.Remove();

                    Transform newBtn = Level7PageManager.Instance.uiController.firstBar.Find("Tool3");
                    newBtn.GetComponent<UGUIDrag>().enabled = true;
                    newBtn.Find("Image").GetComponent<Image>().color = Color.white;
                });
                box1.DOMoveX(6f, 1f);
                box2.DOMoveX(6f, 1f);
            });
        });
    }

    /// <summary>
    /// The scene's doll image is switched on and the dragged image is hidden, so the doll looks
    /// placed while the empty tool flies back; ToolDollBack shows the tool image again.
    /// </summary>
    public void OnHoverDoll(CollisionTriggerTool tool)
    {

        tool.enabled = false;
        tool.SetDragEnable(false);
        Transform col = tool.currentCollider.transform;

        BlockLayer.Show("HUGS1006/BlockLayer2");
        tool.drager.dragTarget.DOMove(col.position, 0.4f).OnComplete(() =>
        {
            doll.GetComponent<Image>().enabled = true;
            tool.drager.dragTarget.GetComponent<Image>().enabled = false;

            tool.drager.OnTweenOverAction -= ToolDollBack;
            tool.drager.OnTweenOverAction += ToolDollBack;
            tool.drager.BackPosition();
            tool.SetDragEnable(true);
            tool.enabled = true;
        });
    }

    private void ToolDollBack(UGUIDrag drager)
    {
        
        drager.OnTweenOverAction -= ToolDollBack;
        drager.enabled = false;
        drager.dragTarget.GetComponent<Image>().enabled = true;
        BlockLayer.Remove();

        if (!Level7PageManager.Instance.STEP_3)
        {
            Level7PageManager.Instance.quanpingParticle.Play();
            Level7PageManager.Instance.STEP_3 = true;
            Level7PageManager.Instance.viewController.yes[3].gameObject.SetActive(true);

            AudioManager.Instance.PlaySoundEffect("UI/magic", 1, 0, true);
            Transform newBtn = Level7PageManager.Instance.uiController.firstBar.Find("Tool4");
            newBtn.GetComponent<UGUIDrag>().enabled = true;
            newBtn.Find("Image").GetComponent<Image>().color = Color.white;
        }
        
    }

    /// <summary>
    /// Nothing in the scene changes on this drop. The drager is not turned off on return, so the
    /// paper tool can be dropped again, and each return opens the second bar.
    /// </summary>
    public void OnHoverPaper(CollisionTriggerTool tool)
    {
        tool.enabled = false;
        tool.SetDragEnable(false);
        Transform col = tool.currentCollider.transform;

        BlockLayer.Show("HUGS1006/BlockLayer2");
        tool.drager.dragTarget.DOMove(col.position, 0.4f).OnComplete(() =>
        {
            tool.drager.OnTweenOverAction -= ToolPaperBack;
            tool.drager.OnTweenOverAction += ToolPaperBack;
            tool.drager.BackPosition();
            tool.SetDragEnable(true);
            tool.enabled = true;
        });
    }

    private void ToolPaperBack(UGUIDrag drager)
    {
        drager.OnTweenOverAction -= ToolPaperBack;
        BlockLayer.Remove();
        Level7PageManager.Instance.uiController.ShowSecondBar();
    }

    /// <summary>
    /// Index is one-based into makeupButton, so index 3 lights the select marker beside
    /// makeupButton[2] after clearing the old one. The first call also completes STEP_4 and unlocks
    /// Tool5. Each call loads paper/index.png into the paper image and stores the index on the view
    /// controller.
    /// </summary>
    public void ChangeShin(int index)
    {
        AudioManager.Instance.PlaySoundEffect("UI/button_common2", 1, 0, true);

        if (m_SelectIndex > 0)
        {
            Level7PageManager.Instance.viewController.makeupButton[m_SelectIndex - 1].transform.parent.Find("select").gameObject.SetActive(false);
        }
        Level7PageManager.Instance.viewController.makeupButton[index - 1].transform.parent.Find("select").gameObject.SetActive(true);
        m_SelectIndex = index;

        string url = ResManager.streamingAssetPath + "HUGS1006/Lv7/paper/" + index + ".png";

        if (!Level7PageManager.Instance.STEP_4)
        {
            Level7PageManager.Instance.quanpingParticle.Play();
            Level7PageManager.Instance.STEP_4 = true;
            Level7PageManager.Instance.viewController.yes[4].gameObject.SetActive(true);

            AudioManager.Instance.PlaySoundEffect("UI/magic", 1, 0, true);
            Transform newBtn = Level7PageManager.Instance.uiController.firstBar.Find("Tool5");
            newBtn.GetComponent<UGUIDrag>().enabled = true;
            newBtn.Find("Image").GetComponent<Image>().color = Color.white;
        }

        StartCoroutine(LoadTexture(url, paper));

        Level7PageManager.Instance.viewController.m_PaperIndex = m_SelectIndex;
    }

    /// <summary>
    /// Loads an image through WWW and turns it into a full-rect sprite with a centred pivot at 100
    /// pixels per unit. The callback runs whether or not the load finished, and the request is then
    /// disposed.
    /// </summary>
    IEnumerator LoadTexture(string url, Image sr, Action callBack = null)
    {
        WWW www = new WWW(url);
        yield return www;
        if (www.isDone)
        {
            // The old sprite and its texture are destroyed only when the sprite is not packed into
            // an atlas, so textures made by earlier loads are not left behind on each new pick.
            if (sr.sprite && !sr.sprite.packed && sr.sprite.texture)
            {
                DestroyImmediate(sr.sprite.texture, false);
                DestroyImmediate(sr.sprite, false);
            }
            Texture2D t = www.textureNonReadable;
            sr.sprite = Sprite.Create(t, new Rect(0, 0, t.width, t.height), Vector2.one * 0.5f, 100, 0, SpriteMeshType.FullRect);
            sr.enabled = true;
        }
        if (callBack != null)
        {
            callBack();
        }
        www.Dispose();
    }

    public void OnHoverKey(CollisionTriggerTool tool)
    {
        tool.enabled = false;
        tool.SetDragEnable(false);
        Transform col = tool.currentCollider.transform;

        BlockLayer.Show("HUGS1006/BlockLayer2");

        tool.drager.dragTarget.DOMove(col.position, 0.4f).OnComplete(() =>
        {

            // key1 is shown and slid to local x 128, which puts the key in place before the
            // dragged copy returns unseen.
            key1.enabled = true;
            tool.drager.dragTarget.GetComponent<Image>().enabled = false;

            key1.transform.DOLocalMoveX(128f, 0.4f).OnComplete(() =>
            {

                tool.drager.OnTweenOverAction -= ToolKeyBack;
                tool.drager.OnTweenOverAction += ToolKeyBack;
                tool.drager.BackPosition();
                tool.SetDragEnable(true);
                tool.enabled = true;
            });
        });
    }

    /// <summary>
    /// Starts the winding step: the hand hint rocks to 20 degrees on an endless loop, and the
    /// progress bar is reset to 0 before ToolProcessStart(2).
    /// </summary>
    private void ToolKeyBack(UGUIDrag drager)
    {
        drager.OnTweenOverAction -= ToolKeyBack;
        drager.enabled = false;
        drager.dragTarget.GetComponent<Image>().enabled = true;
        BlockLayer.Remove();

        if (handTip)
        {
            handTip.gameObject.SetActive(true);
            handTip.DORotate(new Vector3(0f, 0f, 20f), 1f).SetLoops(-1);
        }

        Level7PageManager.Instance.uiController.process.size = 0f;
        Level7PageManager.Instance.uiController.ToolProcessStart(2);
    }

    /// <summary>
    /// Each press restarts the winding sound, swaps the two key images for a turning frame and adds
    /// 0.1 to the progress. Starting from 0, nine presses leave about 0.9, which is still below
    /// 0.95. The tenth reaches about 1.0 and takes the finishing branch.
    /// </summary>
    public void OnBtnKey(Button btn)
    {
        AudioManager.Instance.StopMusicByPath("Tool/winding");
        AudioManager.Instance.PlayMusic("Tool/winding", 1f);

        handTip.gameObject.SetActive(false);
        key1.enabled = !key1.enabled;
        key2.enabled = !key2.enabled;

        Level7PageManager.Instance.uiController.process.size += 0.1f;
        if (Level7PageManager.Instance.uiController.process.size < 0.95)
        {
            Level7PageManager.Instance.quanpingsmallParticle.transform.position = btn.transform.position;
            Level7PageManager.Instance.quanpingsmallParticle.Play();
            AudioManager.Instance.PlaySoundEffect("UI/shiny", 1, 0, true);
        }
        else
        {
            AudioManager.Instance.StopMusicByPath("Tool/winding");

            // Finishing turns the key button off, swaps the close button for the complete button,
            // slides both keys off and hides them, and completes STEP_5 the first time.
            btn.enabled = false;
            btnClose.gameObject.SetActive(false);
            btnComplete.gameObject.SetActive(true);


            Level7PageManager.Instance.quanpingParticle.Play();
            AudioManager.Instance.PlaySoundEffect("UI/shiny", 1, 0, true);

            key1.transform.DOMoveX(6f, 1f);
            key2.transform.DOMoveX(6f, 1f).OnComplete(()=> 
            {
                key1.gameObject.SetActive(false);
                key2.gameObject.SetActive(false);
            });
           
            Level7PageManager.Instance.uiController.ToolProcessEnd();
           
            if (!Level7PageManager.Instance.STEP_5)
            {
                Level7PageManager.Instance.quanpingParticle.Play();
                Level7PageManager.Instance.STEP_5 = true;
                Level7PageManager.Instance.viewController.yes[5].gameObject.SetActive(true);

                AudioManager.Instance.PlaySoundEffect("UI/magic", 1, 0, true);
            }
        }
    }

    public void HideHandTip()
    {
        // The endless rotation loop is killed first; hiding the object alone would not stop the
        // tween.
        handTip.DOKill();
        handTip.gameObject.SetActive(false);
    }

    public void OnBtnClose()
    {
        AudioManager.Instance.PlaySoundEffect("UI/button_common", 1f);
        // The button is turned off so a second press can't call Close again.
        btnClose.enabled = false;
        Close();
    }

    public void OnComplete()
    {
        StartCoroutine(Complete());
        AudioManager.Instance.PlaySoundEffect("UI/button_common", 1f);
        btnComplete.enabled = false;
    }

    /// <summary>
    /// After half a second the table is shown. The music box is reparented to the canvas anchor so
    /// it is no longer a child of the popup. The listener is added before Close so that, on
    /// closing, the bars hide, the static doll gives way to the animated one, and the music box
    /// shrinks to half size at local (25, -71) while the story animation starts.
    /// </summary>
    public IEnumerator Complete()
    {
        yield return new WaitForSeconds(0.5f);
        Level7PageManager.Instance.uiController.table.gameObject.SetActive(true);
        GameObject go = GameObject.FindGameObjectWithTag("Canvas");
        musicbox.SetParent(go.transform.Find("Middle_Anchor"));
        onCloseEvent.AddListener(() =>
        {
            Level7PageManager.Instance.uiController.HideAllBar();
            doll.gameObject.SetActive(false);
            dollAni.gameObject.SetActive(true);
            musicbox.DOScale(Vector3.one * 0.5f, 1f);
            musicbox.DOLocalMove(new Vector3(25f, -71f, 0f), 1f);
            Level7PageManager.Instance.storyController.StartCoroutine(Level7PageManager.Instance.storyController.ShowAnim());
        });

        Close();
    }

    /// <summary>
    /// Instantiates the prefab HUGS1006/name from Resources under the Middle_Anchor of the object
    /// tagged Canvas, with unit scale and zero local position. It passes scaleCenter to the
    /// BasePopUp and returns the GiftController component, which is null if the prefab has none.
    /// </summary>
    public static GiftController Show(string name, Transform scaleCenter = null)
    {
        Transform t = Instantiate(Resources.Load<Transform>("HUGS1006/" + name));
        GameObject go = GameObject.FindGameObjectWithTag("Canvas");
        t.SetParent(go.transform.Find("Middle_Anchor"));
        t.localScale = Vector3.one;
        t.localPosition = Vector3.zero;
        BasePopUp basePopUp = t.GetComponent<BasePopUp>();
        if (basePopUp)
        {
            basePopUp.scaleCenter = scaleCenter;
        }
        return t.GetComponent<GiftController>();
    }
}
