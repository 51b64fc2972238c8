/*
 * Drives the level's HUD: it slides the tool bar and its buttons in and out with DOTween, loops a
 * hand hint between two points, and shows a progress bar for the tool in use. OnClickNext starts
 * the first dialogue beat and OnBtnCabinetbtn opens the drawer, both on the story controller.
 * ToolProcessStart chooses which completion rate Update copies into the progress bar each frame,
 * until ToolProcessEnd. GoNext ends the level by saving the next level number and loading the
 * loading scene.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using UnityEngine.UI;


public class Level2PageUIController : MonoBehaviour
{
	public RectTransform btnMap;
	public RectTransform btnNext;
	public RectTransform btnMoregame;
	public RectTransform btnPhoto;
	public RectTransform firstBar;
	public RectTransform handTip;
// level2
	public Scrollbar process;
	public RectTransform ToolTowl1;
	public RectTransform ToolTowl2;
	public RectTransform ToolShirt;
    public Button cabinetBtn;
	bool m_isProcess;

	/// <summary>
	/// Holds the looping hand-hint sequence so ShowHandTip and HideHandTip can kill it before doing
	/// anything else.
	/// </summary>
	Sequence m_HandTipQue;

	void Awake()
	{
		// The bar starts hidden; ShowUI or ShowFirstBar activates it.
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
		m_HandTipQue.Kill (false);	
		handTip.gameObject.SetActive (false);
	}


	/// <summary>
	/// Each cycle fades the hint in over 0.2 s, moves it from startPos to endPos over during
	/// seconds, fades it out over 0.2 s and pauses 0.2 s. With during = 1, one cycle lasts 1.6 s,
	/// and a loop count of -1 repeats it until it is killed.
	/// </summary>
	public void ShowHandTip(Vector3 startPos,Vector3 endPos,float during)
	{
		m_HandTipQue.Kill (false);	
		handTip.gameObject.SetActive (true);

		// Restores full alpha, which a sequence killed during its fade-out would leave lower.
		handTip.GetComponentInChildren<Image>().color = Color.white;
		handTip.position = startPos;
		// Made the last sibling so it draws above the other UI under the same parent.
		handTip.transform.SetAsLastSibling ();
		m_HandTipQue = DOTween.Sequence ();
		m_HandTipQue.Append (handTip.GetComponentInChildren<Image>().DOFade (1f, 0.2f));
		m_HandTipQue.Append (handTip.DOMove (endPos, during).SetEase (Ease.OutSine));
		m_HandTipQue.Append (handTip.GetComponentInChildren<Image>().DOFade (0f, 0.2f));
		m_HandTipQue.AppendInterval(0.2f);
		m_HandTipQue.SetLoops (-1, LoopType.Restart);
		m_HandTipQue.Play ();
	}


	/// <summary>
	/// Blocks input while the bar animates. Children 1 to 7 are shifted 200 to the left, the bar
	/// slides to x = 85, and then each child slides back 200 with a 0.1 s stagger. Child 0 and any
	/// child past index 7 are not moved. Both loops use the same bounds, so every shifted child is
	/// restored.
	/// </summary>
	public IEnumerator ShowUI()
	{
		BlockLayer.Show("HUGS1006/BlockLayer2");
		firstBar.gameObject.SetActive (true);
		for (int i = 1; i < firstBar.childCount && i < 8; i++) {
			RectTransform child = firstBar.GetChild (i) as RectTransform;
			Vector2 anchoredPos = child.anchoredPosition;
			anchoredPos.x -= 200;
			child.anchoredPosition = anchoredPos;
		}
		yield return new WaitForSeconds(0.4f);
		AudioManager.Instance.PlaySoundEffect("UI/RopeSwing");
		yield return firstBar.DOAnchorPosX (85, 0.4f).SetEase(Ease.OutBack).WaitForCompletion();
		yield return new WaitForSeconds(0.05f);

		for (int i = 1; i < firstBar.childCount && i < 8; i++) {
			RectTransform child = firstBar.GetChild (i) as RectTransform;
			child.DOAnchorPosX (child.anchoredPosition.x + 200, 0.25f).SetEase(Ease.OutBack);
			yield return new WaitForSeconds(0.1f);
			AudioManager.Instance.PlaySoundEffect("UI/button_common");
		}

		// Input is released before the top buttons drop in.
		BlockLayer.Remove(0f);
		yield return new WaitForSeconds(0.25f);
		AudioManager.Instance.PlaySoundEffect("UI/RopeSwing");
		btnMap.DOAnchorPosY (-60, 0.2f).SetEase(Ease.OutBack).SetDelay (0.1f);
		btnMoregame.DOAnchorPosY (-160, 0.2f).SetEase(Ease.OutBack).SetDelay (0.2f);
		btnPhoto.DOAnchorPosY (-160, 0.2f).SetEase(Ease.OutBack).SetDelay (0.1f);

		AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1, 0.2f);
		AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1, 0.5f);

	}

	public void ShowFirstBar()
	{
		// A hide still running is stopped, and a bar it deactivated is shown again.
		firstBar.DOKill ();
		firstBar.gameObject.SetActive(true);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing");
        firstBar.DOAnchorPosX (85, 0.4f).SetEase(Ease.InBack);
	}

	public void HideFirstBar()
	{
		firstBar.DOKill ();
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing");
		// Deactivates the bar only once the slide has finished.
		firstBar.DOAnchorPosX(-90, 0.4f).SetEase(Ease.InBack).OnComplete(()=>
			{
				firstBar.gameObject.SetActive(false);
			});
	}

	public void HideAllBar()
	{
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing");
		// Slides further left than HideFirstBar. It does not kill a running bar tween and leaves
		// the bar active.
		firstBar.DOAnchorPosX (-150, 0.4f).SetEase(Ease.InBack);
	}

	public void OnClickNext()
	{
		btnNext.gameObject.SetActive (false);
		HideAllBar ();
		// The coroutine runs on the story controller, so that controller's StopAllCoroutines in
		// OnClickSkip can stop it.
		Level2PageManager.Instance.storyController.StartCoroutine (Level2PageManager.Instance.storyController.ShowAnim());
	}


	public void OnBtnCabinetbtn()
	{
        // Disabled so the drawer opens only once; ShowAnim beat 6 enables the button.
        cabinetBtn.enabled = false;
        cabinetBtn.transform.Find("HandUITip").gameObject.SetActive(false);
		Level2PageManager.Instance.storyController.OpenDrawer ();
        AudioManager.Instance.PlaySoundEffect("Tool/Open Door");
	}


	public IEnumerator GoNext()
	{
		AudioManager.Instance.PlaySoundEffect("UI/MagicWand");
		Level2PageManager.Instance.levelfinishParticle.Play();
		// The 2-second wait lets the finish particles and sound play before the scene changes.
		yield return new WaitForSeconds(2f);
		// Hard-coded so each level can be tuned on its own after partitioning.
		int nextLv = 3; //便于分区后独立调整关卡。
		UnlockManager.currentLv = nextLv;
		UnlockManager.instance.SaveCurrentlv();
		// MapPage is stored in UnlockManager.loadingScenes before LoadingPage is loaded.
		UnlockManager.loadingScenes = "MapPage";
		UnityEngine.SceneManagement.SceneManager.LoadScene ("LoadingPage");
	}

	public void ToolProcessStart(int toolIndex)
	{
		m_isProcess = true;
		m_toolIndex = toolIndex;
		process.gameObject.SetActive (true);
	}

	public void ToolProcessEnd()
	{
		m_isProcess = false;
		process.gameObject.SetActive (false);
	}

	int m_toolIndex;
	/// <summary>
	/// While a tool is in progress, copies the matching completion rate from the view controller
	/// into the scrollbar every frame. An index outside 1 to 7 leaves the size as it was, and
	/// Scrollbar clamps size to the range 0 to 1.
	/// </summary>
	void Update()
	{
		if (m_isProcess) {
			if (m_toolIndex == 1) {
				process.size = Level2PageManager.Instance.viewController.tissueCompleteRate;
			} else if (m_toolIndex == 2) {
				process.size = Level2PageManager.Instance.viewController.sprayCompleteRate;
			} else if (m_toolIndex == 3) {
				process.size = Level2PageManager.Instance.viewController.detergentCompleteRate;
			} else if (m_toolIndex == 4) {
				process.size = Level2PageManager.Instance.viewController.detergentCleanCompleteRate;
			} else if (m_toolIndex == 5) {
				process.size = Level2PageManager.Instance.viewController.vinegarCompleteRate;
			} else if (m_toolIndex == 6) {
				process.size = Level2PageManager.Instance.viewController.vinegarCleanCompleteRate;
			} else if (m_toolIndex == 7) {
				process.size = Level2PageManager.Instance.viewController.powderCleanCompleteRate;
			}
		}
	}
}
