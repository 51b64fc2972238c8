/*
 * Runs the level's on-screen controls: the tool bar, the corner buttons, a looping hand hint and a
 * progress scrollbar. ShowUI is a coroutine that slides the bar in, staggers its tool slots into
 * place and then drops the buttons, holding a block layer until the slots have moved. The hide
 * methods tween the same objects away again. Between ToolProcessStart and ToolProcessEnd, Update
 * copies one of the view controller's completion rates into the scrollbar each frame. OnClickNext
 * starts the story animation, and GoNext saves level 2 as current before loading the loading
 * scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;

public class Level1PageUIController : MonoBehaviour
{
    public RectTransform btnMap;
    public RectTransform btnNext;
    public RectTransform btnMoregame;
    public RectTransform btnPhoto;

    public RectTransform firstBar;
    public RectTransform handTip;
    public Scrollbar process;

	/// <summary>
	/// True only between ToolProcessStart and ToolProcessEnd; Update reads the scrollbar source
	/// only while it is set.
	/// </summary>
	private bool m_isProcess = false;
    /// <summary>
    /// The single live hand-hint sequence, replaced on each ShowHandTip and killed by HideHandTip.
    /// </summary>
    private Sequence m_HandTipQue;

    /// <summary>
    /// Picks which completion rate Update shows: 1 means cleanCompleteRate, 2 means
    /// sweepCompleteRate, and any other value leaves the scrollbar unchanged.
    /// </summary>
    private int m_toolIndex = 0;

    void Awake()
    {
        // Keeps the bar hidden until ShowUI activates it and slides it in.
        firstBar.gameObject.SetActive(false);
    }

	public void Init()
	{

	}

    public void UnlockContents()
	{

	}

	public void UnlockLevels()
	{

	}

    public void HideHandTip()
    {
        // Kill(false) stops the old loop where it is rather than jumping it to its end, so a new
        // hint can start cleanly.
        m_HandTipQue.Kill(false);
        handTip.gameObject.SetActive(false);
    }

    public void ShowHandTip(Vector3 startPos, Vector3 endPos, float during)
    {
        m_HandTipQue.Kill(false);
        handTip.gameObject.SetActive(true);
        // Restores full alpha, because the previous loop may have stopped partway through its
        // fade-out.
        handTip.GetComponentInChildren<Image>().color = Color.white;
        handTip.position = startPos;
        // Moving the hint to last sibling makes it draw above the other UI under the same parent.
        handTip.transform.SetAsLastSibling();
        
        m_HandTipQue = DOTween.Sequence();
        // Each cycle fades in for 0.2s, moves for `during` seconds, fades out for 0.2s and pauses
        // 0.2s, so with during = 1 a cycle lasts 1.6s; SetLoops(-1) repeats it until it is killed.
        m_HandTipQue.Append( handTip.GetComponentInChildren<Image>().DOFade(1f, 0.2f));
        m_HandTipQue.Append( handTip.DOMove(endPos, during).SetEase(Ease.OutSine));
        m_HandTipQue.Append( handTip.GetComponentInChildren<Image>().DOFade(0f, 0.2f));
        m_HandTipQue.AppendInterval(0.2f);
        m_HandTipQue.SetLoops(-1);
        m_HandTipQue.Play();
    }

    public IEnumerator ShowUI()
    {
        BlockLayer.Show("HUGS1006/BlockLayer2");

        firstBar.gameObject.SetActive(true);

        // Children from index 1 up to index 7 at most are handled, and child 0 is left where it
        // is; each slot is pushed 200 units left so the second loop can slide it back.
        for (int i = 1; i < firstBar.childCount && i < 8; i++)
        {
            var child = firstBar.GetChild(i) as RectTransform;
            var pos = child.anchoredPosition;
            pos.x -= 200f;
            child.anchoredPosition = pos;
        }

        yield return new WaitForSeconds(0.4f);

        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing");
        // The coroutine waits for the bar's slide to finish before the slots start moving.
        yield return firstBar.DOAnchorPosX(85f, 0.4f).SetEase(Ease.OutBack).WaitForCompletion();

        yield return new WaitForSeconds(0.05f);
        

        for (int i = 1; i < firstBar.childCount && i < 8; i++)
        {
            var child = firstBar.GetChild(i) as RectTransform;

            // Each slot returns by the same 200 units over 0.25s with a 0.1s stagger, so it ends
            // where the layout placed it.
            child.DOAnchorPosX(child.anchoredPosition.x + 200f, 0.25f).SetEase(Ease.OutBack);
            yield return new WaitForSeconds(0.1f);
            AudioManager.Instance.PlaySoundEffect("UI/button_common");
        }

        // Input stays blocked until every slot has started moving back.
        BlockLayer.Remove(0f);

        yield return new WaitForSeconds(0.25f);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing");
        btnMap.DOAnchorPosY(-60f, 0.2f).SetEase(Ease.OutBack).SetDelay(0.1f);
        btnMoregame.DOAnchorPosY(-160f, 0.2f).SetEase(Ease.OutBack).SetDelay(0.2f);
        btnPhoto.DOAnchorPosY(-160f, 0.2f).SetEase(Ease.OutBack).SetDelay(0.1f);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1f, 0.2f);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1f, 0.5f);
    }

    public void HideFirstBar()
    {
        // Stops any running bar tween, such as ShowUI's slide, so the two tweens do not fight over
        // the bar's position.
        firstBar.DOKill(false);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing");
        firstBar.DOAnchorPosX(-90f, 0.4f).SetEase(Ease.InBack).OnComplete(() => {
            firstBar.gameObject.SetActive(false);
        });
    }

    public void HideBtns()
    {
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing");
        btnMoregame.DOScale(Vector3.zero, 0.2f); 
        btnMap.DOScale(Vector3.zero, 0.2f); 
        btnPhoto.DOScale(Vector3.zero, 0.2f); 
    }

    public void HideAllBar()
    {
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing");
        // Unlike HideFirstBar, this moves the bar off to -150 but leaves it active.
        firstBar.DOAnchorPosX(-150f, 0.4f).SetEase(Ease.InBack);
    }

    public void OnClickNext()
    {
        btnNext.gameObject.SetActive(false);
        HideAllBar();

        // The coroutine runs on the story controller's object, so it does not depend on this
        // component.
        Level1PageManager.Instance.storyController.StartCoroutine(Level1PageManager.Instance.storyController.ShowAnim());
    }

   

    public IEnumerator GoNext()
    {
        AudioManager.Instance.PlaySoundEffect("UI/MagicWand");
        Level1PageManager.Instance.levelfinishParticle.Play();
        // The 2s wait lets the finish particle and sound play before the scene changes.
        yield return new WaitForSeconds(2f);


        // The next level is fixed at 2 and is saved before the scene changes.
        int nextLv = 2;
        UnlockManager.currentLv = nextLv;
        UnlockManager.instance.SaveCurrentlv();

        // MapPage is recorded in UnlockManager.loadingScenes before the loading page is opened.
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
		if(m_isProcess)
		{
			if (m_toolIndex == 1)
			{
				process.size = Level1PageManager.Instance.viewController.cleanCompleteRate;
			}
			else if (m_toolIndex == 2)
			{
				process.size = Level1PageManager.Instance.viewController.sweepCompleteRate;
			}	
		}
	}
}
