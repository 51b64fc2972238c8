/*
 * Drives the level 5 page's side bars and buttons with DOTween. ShowUI slides the first bar in and
 * staggers its children into place. The Show/Hide methods move between the first and second bars,
 * and GoNext saves level 6 and loads the loading scene. Between ToolProcessStart and
 * ToolProcessEnd, a progress bar is shown, and Update fills it from the view controller's comb
 * rate.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Level5PageUIController : MonoBehaviour
{
    public RectTransform btnMap;
    public RectTransform btnNext;
    public RectTransform btnMoregame;
    public RectTransform btnPhoto;
    public RectTransform firstBar;
    public RectTransform secondBar;
	public RectTransform content;
	public RectTransform handTip;
	public Scrollbar process;

	bool m_isProcess = false;
	Sequence m_HandTipQue;
	int m_toolIndex = 0;

    void Awake()
    {
    }

    public void Init()
    {
    }

    public void UnlockContents()
    {
        // The true argument includes inactive children, so icons on hidden parts of the second bar
        // are unlocked too; only Full_Decora icons change.
        ToolIconButton[] ToolIcons = secondBar.GetComponentsInChildren<ToolIconButton>(true);
        foreach (ToolIconButton ToolIcon in ToolIcons)
        {    
            if (ToolIcon.iapShopType == IapPopUp.IapShopType.Full_Decora)
            {
                ToolIcon.Unlock(true);
            }
        }
    }

    public void UnlockLevels()
    {
    }

    public IEnumerator ShowUI()
    {
		BlockLayer.Show("HUGS1006/BlockLayer2");

		firstBar.gameObject.SetActive(true);
		// Children 1 to 7 are moved 200 units left so they can slide back in later. Child 0 never
		// moves, and a bar with fewer children moves fewer.
		for(int i = 1; i < firstBar.childCount && i < 8; i++) {
			RectTransform child = firstBar.GetChild(i) as RectTransform;
			Vector2 pos = child.anchoredPosition;
			pos.x -= 200;
			child.anchoredPosition = pos;
		}

		yield return new WaitForSeconds(0.4f);

		AudioManager.Instance.PlaySoundEffect("UI/RopeSwing");
		// WaitForCompletion holds the coroutine until the bar's 0.4 s slide to x=85 ends, so the
		// children start only after the bar is in place.
		yield return firstBar.DOAnchorPosX(85, 0.4f).SetEase(Ease.OutBack).WaitForCompletion();

		yield return new WaitForSeconds(0.05f);

		// Each child slides 200 units right, back to where it was before the shift. Each starts
		// 0.1 s after the previous one, so with seven children the last starts 0.6 s after the
		// first.
		for(int i = 1; i < firstBar.childCount && i < 8; i++) {
			RectTransform child = firstBar.GetChild(i) as RectTransform;
			child.DOAnchorPosX(child.anchoredPosition.x + 200, 0.25f).SetEase(Ease.OutBack);

			yield return new WaitForSeconds(0.1f);
			AudioManager.Instance.PlaySoundEffect("UI/button_common");
		}

		// The block layer shown at the start is removed once all children have started moving,
		// before the top buttons drop in.
		BlockLayer.Remove(0);

		yield return new WaitForSeconds(0.25f);
		AudioManager.Instance.PlaySoundEffect("UI/RopeSwing");
		btnMap.DOAnchorPosY(-60, 0.2f).SetEase(Ease.OutBack).SetDelay(0.1f);
		btnMoregame.DOAnchorPosY(-160, 0.2f).SetEase(Ease.OutBack).SetDelay(0.2f);
		btnPhoto.DOAnchorPosY(-160, 0.2f).SetEase(Ease.OutBack).SetDelay(0.1f);
		AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1f, 0.2f);
		AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1f, 0.5f);
    }

    public void ShowFirstBar()
    {
        // A hide still running is stopped, and a bar it deactivated is shown again.
        firstBar.DOKill();
        firstBar.gameObject.SetActive(true);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing");
        firstBar.DOAnchorPosX(85, 0.4f).SetEase(Ease.InBack);
    }

    public void HideFirstBar()
    {
        // Killing first stops a running show tween. The bar is deactivated only when this hide
        // completes.
        firstBar.DOKill();
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing");
        firstBar.DOAnchorPosX(-90, 0.4f).SetEase(Ease.InBack).OnComplete(() =>
        {
            firstBar.gameObject.SetActive(false);
        });
    }

    public void ShowSecondBar()
    {        
		// Content jumps to y=557 at once, the first bar slides out, and the second bar slides in.
		// Only after that does content scroll back to 0 over one second.
		content.DOAnchorPosY(557, 0.1f);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing");
        firstBar.DOAnchorPosX(-90, 0.4f).SetEase(Ease.InBack).OnComplete(() =>
        {
            secondBar.DOAnchorPosX(85, 0.4f).SetEase(Ease.InBack).OnComplete(() =>
            {
				content.DOAnchorPosY(0, 1);
            });
        });
    }

    public void HideSecondBar()
    {
		// After the second bar leaves, the first bar is reactivated, since HideFirstBar may have
		// deactivated it, and slid back to x=85.
		Level5PageManager.Instance.viewController.ZoomOutModel();
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing");
        secondBar.DOAnchorPosX(-150, 0.4f).SetEase(Ease.InBack).OnComplete(() =>
        {
            firstBar.gameObject.SetActive(true);
            firstBar.DOAnchorPosX(85, 0.4f).SetEase(Ease.InBack);
        });
    }

    public void HideAllBar()
    {
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing");
        // Only the first bar moves, to x=-150. That is further out than HideFirstBar's -90, and
        // the bar stays active.
        firstBar.DOAnchorPosX(-150, 0.4f).SetEase(Ease.InBack);
    }

    public void OnClickNext()
    {
        // The button is hidden before the coroutine starts, so it can't be clicked to run GoNext
        // twice.
        btnNext.gameObject.SetActive(false);
        StartCoroutine(GoNext());
    }

    public IEnumerator GoNext()
    {
        AudioManager.Instance.PlaySoundEffect("UI/MagicWand");
		Level5PageManager.Instance.levelfinishParticle.Play();
        yield return new WaitForSeconds(2.0f);

        // Level 6 is saved as the current level after a 2 s wait for the finish effect. The
        // loading scene then opens with MapPage as its target.
        int nextLv = 6;
        UnlockManager.currentLv = nextLv;
        UnlockManager.instance.SaveCurrentlv();
        UnlockManager.loadingScenes = "MapPage";
        SceneManager.LoadScene("LoadingPage");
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
		if(m_isProcess) {
			// Only tool index 1 has a progress source; for any other index the bar is shown but
			// its size stays unchanged.
			if(m_toolIndex == 1) {
				process.size = Level5PageManager.Instance.viewController.combCompleteRate;
			}
		}
	}
}
