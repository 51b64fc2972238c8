/*
 * Runs a level's gameplay UI by sliding tool bars and corner buttons in and out with DOTween
 * tweens. It also loops a hand hint between two points and fills a progress bar from the sunscreen
 * tool while a tool is active. Control goes back to the dialogue by restarting ShowAnim on
 * Level7PageStoryController, and GoNext saves progress and loads the loading scene. Bars sit on
 * screen at anchored x 85 and hide off to the left at negative x.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;

public class Level7PageUIController : MonoBehaviour
{

    public RectTransform btnMap;
    public RectTransform btnNext;
    public RectTransform btnMoregame;
    public RectTransform btnPhoto;
    public RectTransform btnComplete;
    public RectTransform firstBar;
    public RectTransform secondBar;
    public RectTransform thirdBar;
    public RectTransform content;
    public RectTransform giftPop;
    public RectTransform musicBox;
    public RectTransform table;
    public ScribbleTool ToolSunScreen;
    public RectTransform handTip;
    public Scrollbar process;

    /// <summary>
    /// ToolProcessStart sets m_isProcess and m_toolIndex, and Update reads them every frame.
    /// m_HandTipQue holds the looping hint so it can be killed before a new one starts.
    /// </summary>
    private bool m_isProcess;
    private Sequence m_HandTipQue;
    private int m_toolIndex;


    void Awake()
    {
        // Hidden at startup so that ShowUI can reveal it with its slide-in.
        firstBar.gameObject.SetActive(false);
    }

    public void Init()
    {
    }

    //解锁商城
    public void UnlockContents()
    {
        // The true argument includes inactive buttons, so hidden icons are unlocked too. Only
        // entries of type Full_Decora are affected.
        foreach (var v in secondBar.GetComponentsInChildren<ToolIconButton>(true))
        {
            if (v.iapShopType == IapPopUp.IapShopType.Full_Decora)
            {
                v.Unlock(true);
            }
        }
    }

    //解锁其他关卡
    public void UnlockLevels()
    {
    }

    public void HideHandTip()
    {
        m_HandTipQue.Kill();
        handTip.gameObject.SetActive(false);
    }
    public void ShowHandTip(Vector3 startPos, Vector3 endPos, float during)
    {
        // Killing the previous sequence first keeps only one hint loop alive. SetAsLastSibling
        // draws the hand above its siblings.
        m_HandTipQue.Kill();
        handTip.gameObject.SetActive(true);
        handTip.GetComponentInChildren<Image>().color = Color.white;
        handTip.position = startPos;
        handTip.transform.SetAsLastSibling();
        // One cycle is a 0.2 s fade in, a move lasting during seconds, a 0.2 s fade out and a 0.2
        // s pause, so during = 1 gives a 1.6 s loop. SetLoops(-1) repeats it until HideHandTip or
        // the next ShowHandTip kills it.
        m_HandTipQue = DOTween.Sequence();
        m_HandTipQue.Append(handTip.GetComponentInChildren<Image>().DOFade(1, 0.2f));
        m_HandTipQue.Append(handTip.DOMove(endPos, during).SetEase(Ease.OutSine));
        m_HandTipQue.Append(handTip.GetComponentInChildren<Image>().DOFade(0, 0.2f));
        m_HandTipQue.AppendInterval(0.2f);
        m_HandTipQue.SetLoops(-1);
        m_HandTipQue.Play();
    }

    public IEnumerator ShowUI()
    {
        // Input is blocked for the whole reveal and released at the end by BlockLayer.Remove.
        BlockLayer.Show("HUGS1006/BlockLayer2");

        firstBar.gameObject.SetActive(true);

        float width = 200;

        // Children 1 to 7 are first pushed 200 units left, and child 0 is left alone. After the
        // bar slides in, each is tweened back by 200, 0.1 s apart, so a child at x 50 goes to -150
        // and returns to 50.
        for (int i = 1; i < firstBar.childCount && i < 8; i++)
        {

            var child = firstBar.GetChild(i) as RectTransform;
            Vector2 pos = child.anchoredPosition;
            pos.x -= width;
            child.anchoredPosition = pos;
        }

        yield return new WaitForSeconds(0.4f);

        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1, 0, true);
        yield return firstBar.DOAnchorPosX(85, 0.4f, false).SetEase(Ease.OutBack).WaitForCompletion();

        yield return new WaitForSeconds(0.05f);

        for (int i = 1; i < firstBar.childCount && i < 8; i++)
        {
            var child = firstBar.GetChild(i) as RectTransform;


            child.DOAnchorPosX(child.anchoredPosition.x + width, 0.25f, false).SetEase(Ease.OutBack);

            yield return new WaitForSeconds(0.1f);

            AudioManager.Instance.PlaySoundEffect("UI/button_common", 1, 0, true);
        }
        BlockLayer.Remove();
    }

    public void HideFirstBar()
    {
        // Killing running tweens first keeps a slide-in that is still running from fighting this
        // slide-out.
        firstBar.DOKill();
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1, 0, true);
        firstBar.DOAnchorPosX(-90, 0.4f, false).SetEase(Ease.InBack).OnComplete(() =>
        {
            firstBar.gameObject.SetActive(false);
        });
    }

    public void ShowSecondBar()
    {
        // Order matters here. Content is raised quickly to y 557, the first bar slides out, the
        // second bar slides in, and only then does content slide back to 0 over one second.
        content.DOAnchorPosY(557, 0.1f, false);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1, 0, true);
        firstBar.DOAnchorPosX(-90, 0.4f, false).SetEase(Ease.InBack).OnComplete(() =>
        {
            secondBar.DOAnchorPosX(85, 0.4f, false).SetEase(Ease.InBack).OnComplete(() =>
            {
                content.DOAnchorPosY(0, 1f, false);
            });
        });
    }

    public void HideSecondBar()
    {
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1, 0, true);
        secondBar.DOAnchorPosX(-150, 0.4f, false).SetEase(Ease.InBack).OnComplete(() =>
        {
            // The first bar is reactivated because HideFirstBar deactivates it after sliding out.
            firstBar.gameObject.SetActive(true);
            firstBar.DOAnchorPosX(85, 0.4f, false).SetEase(Ease.InBack);
        });
    }

    public void ShowThirdBar()
    {
        thirdBar.DOAnchorPosX(85, 0.4f, false).SetEase(Ease.InBack);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1, 0, true);
        // The three corner buttons drop in with staggered delays.
        btnMap.DOAnchorPosY(-60, 0.2f, false).SetEase(Ease.OutBack).SetDelay(0.1f);
        btnMoregame.DOAnchorPosY(-160, 0.2f, false).SetEase(Ease.OutBack).SetDelay(0.2f);
        btnPhoto.DOAnchorPosY(-160, 0.2f, false).SetEase(Ease.OutBack).SetDelay(0.1f);

        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1, 0.2f, true);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1, 0.5f, true);
    }

    public void HideThirdBar()
    {
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1, 0, true);
        thirdBar.DOAnchorPosX(-150, 0.4f, false).SetEase(Ease.InBack);
    }

    public void HideAllBar()
    {
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1, 0, true);
        // The third bar is not included here; HideThirdBar moves it on its own.
        firstBar.DOAnchorPosX(-150, 0.4f, false).SetEase(Ease.InBack);
        secondBar.DOAnchorPosX(-150, 0.4f, false).SetEase(Ease.InBack);
    }

    public void OnClickNext()
    {
        btnNext.gameObject.SetActive(false);
        HideAllBar();
        // ShowAnim is started on the story controller so that component owns the coroutine and its
        // StopAllCoroutines in OnClickSkip can end it.
        Level7PageManager.Instance.storyController.StartCoroutine(Level7PageManager.Instance.storyController.ShowAnim());
    }

    public void OnClickComplete()
    {
        btnComplete.gameObject.SetActive(false);
        // The model shrinks to 0 over 0.5 s, and only then does the third bar leave and the next
        // dialogue beat start.
        Level7PageManager.Instance.viewController.model.DOScale(0, 0.5f).OnComplete(() =>
        {
            HideThirdBar();
            Level7PageManager.Instance.storyController.StartCoroutine(Level7PageManager.Instance.storyController.ShowAnim());
        });
    }

    public IEnumerator GoNext()
    {
        AudioManager.Instance.PlaySoundEffect("UI/MagicWand", 1, 0, true);
        Level7PageManager.Instance.levelfinishParticle.Play();
        yield return new WaitForSeconds(2);
        // The current level is set to 1 and saved, together with the completion count, before
        // loadingScenes is set and the LoadingPage scene is loaded.
        int nextLv = 1;
        UnlockManager.currentLv = nextLv;
        UnlockManager.instance.SaveCurrentlv();
        UnlockManager.instance.SaveLvCompleteCount();
        UnlockManager.loadingScenes = "EndPage";
        UnityEngine.SceneManagement.SceneManager.LoadScene("LoadingPage");
    }

    public void ToolProcessStart(int toolIndex)
    {
        m_isProcess = true;
        m_toolIndex = toolIndex;
        process.gameObject.SetActive(true);
    }

    public void ToolProcessEnd()
    {
        m_isProcess = false;
        process.gameObject.SetActive(false);
    }

    void Update()
    {
        if (m_isProcess)
        {
            if (m_toolIndex == 1)
            {
                // Only tool index 1 drives the bar. The 1.05 factor plus the clamp makes the bar
                // read full from about 95% progress: 0.96 × 1.05 = 1.008, which is clamped to 1.
                process.size = ToolSunScreen.check.Progress * 1.05f;
                if (process.size > 1) process.size = 1;
            }
        }
    }
}
