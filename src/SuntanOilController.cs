/*
 * Runs the sunscreen popup. OnStart sets its sprites from the preloaded table. When the scribble
 * tool finishes, OnCreamComplete fades the painted layer out and waits for the tool's return
 * tween. OnToolSunScreanBack then swaps the close button for the complete button and shows the
 * view controller's first yes marker. OnComplete closes the popup after half a second; once it has
 * closed, the third bar is hidden and the story animation starts.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using System.Collections;
using DG.Tweening;

public class SuntanOilController : BasePopUp
{
    [Space]
    public Image bg;
    [Space]
    public Image back;
    public Button btnClose;
    public Button btnComplete;
    public RectTransform handTip;

    protected override void OnStart()
    {
        base.OnStart();

        bg.sprite = loadedSprite["HUGS1006/Lv7/popbg.png"];
        back.sprite = loadedSprite["HUGS1006/Lv7/back.png"];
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

    public void OnCreamComplete(ScribbleTool tool)
    {
        Level7PageManager.Instance.quanpingsmallParticle.transform.position = new Vector3(0.71f, 1.7f, 0);
        Level7PageManager.Instance.quanpingsmallParticle.Play();
        AudioManager.Instance.PlaySoundEffect("UI/shiny");
        // Starting at full alpha gives the loop its first lower step.
        tool.painterCanvas.canvasAlpha = 1;
        StartCoroutine(SunScreanFadeOut(tool));
    }

    IEnumerator SunScreanFadeOut(ScribbleTool tool)
    {
        if (tool.painterCanvas.isInited)
        {
            // Removing then adding leaves one handler when completion happens more than once.
            tool.drager.OnTweenOverAction -= OnToolSunScreanBack;
            tool.drager.OnTweenOverAction += OnToolSunScreanBack;

            // Lowers alpha by 0.01 per frame down to 0.01; a step that would not lower it is
            // skipped without waiting.
            for (int step = 0; step < 100; step++)
            {
                if (tool.painterCanvas.canvasAlpha > (1 - step * 0.01f))
                {
                    tool.painterCanvas.canvasAlpha = 1 - step * 0.01f;
                    yield return new WaitForEndOfFrame();
                }
            }
        }
    }

    void OnToolSunScreanBack(UGUIDrag drager)
    {
        drager.OnTweenOverAction -= OnToolSunScreanBack;
        drager.enabled = false;
        btnClose.gameObject.SetActive(false);
        btnComplete.gameObject.SetActive(true);
        Level7PageManager.Instance.quanpingParticle.Play();
        Level7PageManager.Instance.viewController.yes[0].gameObject.SetActive(true);
        AudioManager.Instance.PlaySoundEffect("UI/magic");
    }

    public void HideHandTip()
    {
        // Kills the hint's tweens before hiding it so no looping tween keeps running on the hidden
        // object.
        handTip.DOKill();
        handTip.gameObject.SetActive(false);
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
        // Registered before Close so it runs when the popup closes.
        onCloseEvent.AddListener(() =>
            {
                Level7PageManager.Instance.uiController.HideThirdBar();
                Level7PageManager.Instance.storyController.StartCoroutine(Level7PageManager.Instance.storyController.ShowAnim());							
            });
        Close();
    }

    public static SuntanOilController Show(string name, Transform scaleCenter = null)
    {
        Transform tf = Instantiate<Transform>(Resources.Load<Transform>("HUGS1006/" + name));
        GameObject parent = GameObject.FindGameObjectWithTag("Canvas");
        // Unlike PhotoController, this parents the popup under the Canvas's Middle_Anchor child.
        tf.SetParent(parent.transform.Find("Middle_Anchor"));
        tf.localScale = Vector3.one;
        tf.localPosition = Vector3.zero;
        BasePopUp pop = tf.GetComponent<BasePopUp>();
        if (pop)
        {
            pop.scaleCenter = scaleCenter;
        }
        return tf.GetComponent<SuntanOilController>();
    }
}
