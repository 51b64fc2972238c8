/*
 * Runs a photo popup sequence: open a drawer, take a photo, drag the printed photo into the
 * drawer, close the drawer and finish. OnStart loads the chosen paper image, indexed by the view
 * controller's m_PaperIndex, into the drawer button. m_step counts drawer presses: the first press
 * opens the drawer and enables the photo tool, and the second closes it and shows the complete
 * button. Between those presses, OnBtnPhoto shrinks the picture onto the drag tool, OnHoverPhoto
 * snaps the tool onto the photo slot, and ToolPhotoBack re-enables the drawer. Complete closes the
 * popup and starts the story animation once it has closed.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using System.Collections;
using DG.Tweening;

public class PhotoController : BasePopUp
{
    [Space]
    public Image bg;
    [Space]
    public Image pic;
    public Transform doll;
    public RectTransform drawer;
    public RectTransform photo;
    public RectTransform frame;
    public RectTransform shine;
    public Button btnDrawer;
    public Button btnPhoto;
    public Button btnClose;
    public Button btnComplete;
    public UGUIDrag toolPhoto;

    /// <summary>
    /// Number of drawer presses so far; 0 selects the opening branch of OnBtnDrawer and any other
    /// value selects the closing branch.
    /// </summary>
    int m_step = 0;

    public RectTransform handTip1;
    public RectTransform handTip2;

    protected override void OnStart()
    {
        base.OnStart();

        bg.sprite = loadedSprite["HUGS1006/Lv7/popbg.png"];
        pic.sprite = loadedSprite["HUGS1006/Lv7/photo.png"];

        string url = ResManager.streamingAssetPath + "HUGS1006/Lv7/paper/" + Level7PageManager.Instance.viewController.m_PaperIndex + ".png";
        StartCoroutine(LoadTexture(url, btnDrawer.GetComponent<Image>()));
    }

    protected override void OnShow()
    {
        base.OnShow();
        StartCoroutine(Init());
    }

    IEnumerator Init()
    {
        // Waits a short delay before starting the hint; handTip1 is checked because it may be
        // unassigned.
        yield return new WaitForSeconds(0.01f);
        if(handTip1)
        {
            handTip1.gameObject.SetActive(true);
            // Loops until HideHandTip kills its tweens.
            handTip1.DORotate(new Vector3(0, 0, 20), 1).SetLoops(-1,LoopType.Restart);
        }
    }

    public void OnBtnPhoto()
    {
        // Disabling the button blocks a second shot while the sequence runs.
        btnPhoto.enabled = false;

        AudioManager.Instance.PlaySoundEffect("UI/button_camera");
        StartCoroutine(ShowShine());
    }

    IEnumerator ShowShine()
    {
        // Shows the flash for one short wait. After 2 s the picture shrinks to 0.2 scale while
        // moving onto the drag tool over 1 s, and the tool appears once that second (0.2 + 0.8)
        // has passed.
        shine.gameObject.SetActive(true);
        yield return new WaitForSeconds(0.01f);
        shine.gameObject.SetActive(false);
        yield return new WaitForSeconds(2f);
        frame.gameObject.SetActive(false);
        btnPhoto.gameObject.SetActive(false);
        pic.transform.DOScale(0.2f, 1);
        pic.transform.DOMove(toolPhoto.transform.position, 1);
        yield return new WaitForSeconds(0.2f);
        doll.gameObject.SetActive(true);
        yield return new WaitForSeconds(0.8f);
        pic.gameObject.SetActive(false);
        toolPhoto.gameObject.SetActive(true);
    }

    public void OnBtnDrawer()
    {
        // Stays disabled until ToolPhotoBack re-enables it, so the second press can only come
        // after the photo is placed.
        btnDrawer.enabled = false;
        handTip1.gameObject.SetActive(false);
        if (m_step == 0)
        {
            Level7PageManager.Instance.quanpingsmallParticle.transform.position = btnDrawer.transform.position;
            Level7PageManager.Instance.quanpingsmallParticle.Play();
            AudioManager.Instance.PlaySoundEffect("UI/shiny");
            // First press: the drawer slides to local y -160, then the photo tool becomes
            // draggable and its hint starts.
            drawer.DOLocalMoveY(-160, 1).OnComplete(() =>
                {
                    toolPhoto.enabled = true;
                    if (handTip2)
                    {
                        handTip2.gameObject.SetActive(true);
                        handTip2.DOLocalMoveX(0, 1).SetLoops(-1, LoopType.Restart);
                    }
                });
        }
        else
        {
            // Second press: the drawer moves to local y -110 and the close button is swapped for
            // the complete button.
            drawer.DOLocalMoveY(-110, 1).OnComplete(() =>
                {
                    btnClose.gameObject.SetActive(false);
                    btnComplete.gameObject.SetActive(true);
                    Level7PageManager.Instance.quanpingParticle.Play();
                    AudioManager.Instance.PlaySoundEffect("UI/shiny");
				
                });
        }
        m_step++;
    }

    public void OnHoverPhoto(CollisionTriggerTool tool)
    {
        handTip2.gameObject.SetActive(false);
        // The tool and its dragging stay off during the 0.4 s snap, and the block layer stops
        // other input until ToolPhotoBack removes it.
        tool.enabled = false;
        tool.SetDragEnable(false);
        BlockLayer.Show("HUGS1006/BlockLayer2");
        tool.drager.dragTarget.DORotate(photo.localEulerAngles, 0.4f);
        tool.drager.dragTarget.DOMove(photo.position, 0.4f).OnComplete(() =>
            {
                // The drawer photo appears and the dragged image is hidden. The now invisible drag
                // target then returns to its start position, which fires ToolPhotoBack.
                photo.gameObject.SetActive(true);
                tool.drager.dragTarget.GetComponent<Image>().enabled = false;
                // Removing before adding keeps one subscription if the tool hovers again.
                tool.drager.OnTweenOverAction -= ToolPhotoBack;
                tool.drager.OnTweenOverAction += ToolPhotoBack;
                tool.drager.BackPosition();
                tool.SetDragEnable(true);
                tool.enabled = true;
            });
    }

    void ToolPhotoBack(UGUIDrag drager)
    {
        drager.OnTweenOverAction -= ToolPhotoBack;
        drager.enabled = false;
        drager.gameObject.SetActive(false);
        BlockLayer.Remove(0);
        AudioManager.Instance.PlaySoundEffect("UI/magic");
        handTip1.gameObject.SetActive(true);
        btnDrawer.enabled = true;
    }

    IEnumerator LoadTexture(string url, Image sr, System.Action callBack = null)
    {
        WWW www = new WWW(url);
        yield return www;
        if (www.isDone)
        {
            // Destroys the previous runtime sprite and texture before replacing them; packed
            // sprites are kept.
            if (sr.sprite && !sr.sprite.packed && sr.sprite.texture)
            {
                DestroyImmediate(sr.sprite.texture, false);
                DestroyImmediate(sr.sprite, false);
            }
            Texture2D tex = www.textureNonReadable;
            sr.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.one * 0.5f, 100, 0, SpriteMeshType.FullRect);
            sr.enabled = true;
        }
        if (callBack != null)
        {
            callBack();
        }
        www.Dispose();
    }

    public void HideHandTip()
    {
        handTip1.DOKill();
        handTip1.gameObject.SetActive(false);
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
        // The listener is added before Close so the story animation starts after the popup has
        // closed. The music box appears 1 s after Close is called.
        onCloseEvent.AddListener(() =>
            {
                Level7PageManager.Instance.storyController.StartCoroutine(Level7PageManager.Instance.storyController.ShowAnim());							
            });
        Close();
        yield return new WaitForSeconds(1f);
        Level7PageManager.Instance.uiController.musicBox.gameObject.SetActive(true);
    }

    public static PhotoController Show(string name, Transform scaleCenter = null)
    {
        // Loads the prefab from Resources under HUGS1006, parents it to the object tagged Canvas
        // and resets its scale and position. Returns null if the prefab has no PhotoController.
        Transform tf = Instantiate<Transform>(Resources.Load<Transform>("HUGS1006/" + name));
        GameObject parent = GameObject.FindGameObjectWithTag("Canvas");
        tf.SetParent(parent.transform);
        tf.localScale = Vector3.one;
        tf.localPosition = Vector3.zero;
        BasePopUp pop = tf.GetComponent<BasePopUp>();
        if (pop)
        {
            pop.scaleCenter = scaleCenter;
        }
        return tf.GetComponent<PhotoController>();
    }
}
