/*
 * Runs the level's intro and outro dialogue as numbered beats: each call to ShowAnim plays the
 * beat for m_step and advances it. Between beats the scene waits for input: a skip click
 * (OnClickSkip), the cabinet, towel and shirt tool handlers, or a call from the UI controller or
 * page manager. Each spoken line sets m_skip so one skip press can move past it, and the press
 * clears it again. The tool handlers show or hide background children and Spine slots, then
 * re-enter ShowAnim to continue the story.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using UnityEngine.UI;
using Spine;
using Spine.Unity;

public class Level2PageStoryController : BaseView
{
	/// <summary>
	/// Its children are used by index: 1, 3 and 4 appear when the drawer opens, and child 2 marks
	/// where the first towel tool is placed.
	/// </summary>
	public SpriteRenderer bg;
	public Transform btnSkip;
	public Transform slots;
	public RectTransform talkUI;
	public RectTransform arrow1;
	public RectTransform arrow2;
	public Text text;
	public Animator girl;
	public Animator man;
	public AudioClip bgMusic2;
	public Material mat;
// level2------
	bool m_skip;
	/// <summary>
	/// Number of the next beat ShowAnim plays; starts at 1 and is only ever raised.
	/// </summary>
	int m_step = 1;

	void Awake()
	{ 
    }


    public void Init()
    {
          girl.GetComponent<SkeletonAnimator>().skeleton.FindSlot("changfu").Visible = false;

    }


	protected override void PreLoadComplete ()
	{
		base.PreLoadComplete ();
                  
	}


	/// <summary>
	/// Each branch raises m_step before any yield, so a call that arrives while this one is still
	/// waiting plays the following beat rather than repeating this one. Both speaker arrows are
	/// hidden first, and each branch re-enables the arrow for whoever speaks.
	/// </summary>
	public IEnumerator ShowAnim()
	{
		arrow1.gameObject.SetActive(false);
		arrow2.gameObject.SetActive(false);
		if (m_step == 1) {
			// Waits for the end of the current frame and then one more second before the first
			// line appears.
			yield return new WaitForEndOfFrame (); 
            m_step = 2;
			yield return new WaitForSeconds(1);
			talkUI.gameObject.SetActive(true);
			arrow1.gameObject.SetActive(true);
			girl.Play("lv2_1");
			text.DOText ("Sir, take off your shirt and give it to me. I will give you a blanket.", 3.4f, true); 
	        m_skip = true;
			AudioManager.Instance.PlayMusic("Level2/girl1",1,false, false, true);
		} else if (m_step == 2) {
			m_step = 3;
			girl.Play("breath");
			// Each reply stops the previous speaker's voice clip by path before starting its own.
			AudioManager.Instance.StopMusicByPath("Level2/girl1");
			arrow2.gameObject.SetActive(true);
			man.Play("M2-01");
			text.DOText ("Well...", 0.7f, true); 
			m_skip = true;
			AudioManager.Instance.PlayMusic("Level2/man1",1,false, false, true);
		} else if (m_step == 3) {
			m_step = 4;
			man.Play("breath1");
			AudioManager.Instance.StopMusicByPath("Level2/man1");
			arrow1.gameObject.SetActive(true);
			girl.Play("lv2_2");
			text.DOText ("Right, I'm sorry. What's your name, sir?", 3.1f, true); 
			m_skip = true;
			AudioManager.Instance.PlayMusic("Level2/girl2",1,false, false, true);
		} else if (m_step == 4) {
			m_step = 5;
			girl.Play("breath");
			AudioManager.Instance.StopMusicByPath("Level2/girl2");
			arrow2.gameObject.SetActive(true);
			man.Play("M2-02");
			text.DOText ("Robben Davis.", 1.4f, true); 
			m_skip = true;
			AudioManager.Instance.PlayMusic("Level2/man2",1,false, false, true);
		} else if (m_step == 5) {
			m_step = 6;
			man.Play("breath1");
			AudioManager.Instance.StopMusicByPath("Level2/man2");
			arrow1.gameObject.SetActive(true);
			girl.Play("lv2_3");
			text.DOText ("I'm Julie. Now, shirt please, Mr. Davis.", 3.6f, true); 
			m_skip = true;
			AudioManager.Instance.PlayMusic("Level2/girl3",1,false, false, true);
		} else if (m_step == 6) {
			m_step = 7;
			girl.Play("breath");
			AudioManager.Instance.StopMusicByPath("Level2/girl3");
			// Negating x mirrors the background across x = 0, so x = 3 tweens to -3 over 4
			// seconds. The 4-second wait that follows matches the tween, so the next step runs
			// only after the pan ends.
			bg.transform.DOMoveX(bg.transform.position.x * -1, 4);
			talkUI.gameObject.SetActive(false);
			yield return new WaitForSeconds(4);
			// The story now pauses until the cabinet button is pressed; OnBtnCabinetbtn calls
			// OpenDrawer, and HandTowel then resumes with beat 7.
			Level2PageManager.Instance.uiController.cabinetBtn.enabled = true;
			Level2PageManager.Instance.uiController.cabinetBtn.transform.Find("HandUITip").gameObject.SetActive(true);
		} else if (m_step == 7) {
			m_step = 8;
			man.Play("breath4");
			bg.transform.DOMoveX(bg.transform.position.x * -1, 4);
			yield return new WaitForSeconds(4);
			talkUI.gameObject.SetActive(true);
			arrow1.gameObject.SetActive(true);
			girl.Play("lv2_4");
			text.DOText ("Oh sorry Mr. Davis! I...I didn't know you have already... I didn't mean to...", 5.9f, true); 
			m_skip = true;
			AudioManager.Instance.PlayMusic("Level2/girl4",1,false, false, true);
		} else if (m_step == 8) {
			m_step = 9;
			girl.Play("breath_2");
			AudioManager.Instance.StopMusicByPath("Level2/girl4");
			arrow2.gameObject.SetActive(true);
			man.Play("M2-03");
			text.DOText ("It's OK. Just give me the blanket.", 2, true); 
			m_skip = true;
			AudioManager.Instance.PlayMusic("Level2/man3",1,false, false, true);
			// The skip button is hidden here and in the next beat, so these beats move on through
			// the towel and shirt tools; beat 11 shows it again.
			btnSkip.gameObject.SetActive (false);
			yield return new WaitForSeconds(2);
			// Shows the second towel tool. WearTowel then calls OnClickSkip, which passes its
			// check because m_skip was set above, and so plays beat 9.
			WearTowelStart();
		} else if (m_step == 9) {
			m_step = 10;
			man.Play("breath4");
			AudioManager.Instance.StopMusicByPath("Level2/man3");
			arrow1.gameObject.SetActive(true);
			girl.Play("lv2_5");
			text.DOText ("Right, here you go. Your shirt will be just as new in a minute!", 4.3f, true); 
			m_skip = true;
			AudioManager.Instance.PlayMusic("Level2/girl5",1,false, false, true);
			btnSkip.gameObject.SetActive (false);
			yield return new WaitForSeconds(4.3f);
			// Once the line has finished typing, shows the shirt tool; HandShirt resumes with beat
			// 10.
			HandShirtStart();
		} else if (m_step == 10) {
			m_step = 11;
			AudioManager.Instance.StopMusicByPath("Level2/girl5");
			bg.transform.DOMoveX(bg.transform.position.x * -1, 4);
			talkUI.gameObject.SetActive(false);
			yield return new WaitForSeconds(4);
			// Clears the text box with a zero-length tween before handing control to the page
			// manager.
			text.DOText (" ", 0, true); 
			// Nothing here calls ShowAnim again; beat 11 plays on the next call.
			Level2PageManager.Instance.OnStart();
		} else if (m_step == 11) {
			m_step = 12;
			AudioManager.Instance.PlayBgMusic(bgMusic2,true);
			yield return new WaitForSeconds(1);
			bg.transform.DOMoveX(bg.transform.position.x * -1, 4);
			Level2PageManager.Instance.viewController.model.gameObject.SetActive (false);
			yield return new WaitForSeconds(4);
			btnSkip.gameObject.SetActive (true);
			talkUI.gameObject.SetActive(true);
			arrow1.gameObject.SetActive(true);
			girl.Play("lv2_6");
			text.DOText ("Sorry, I couldn't fix it. There are still some stains.", 4.2f, true); 
			m_skip = true;
			AudioManager.Instance.PlayMusic("Level2/girl6",1,false, false, true);
		} else if (m_step == 12) {
			m_step = 13;
			AudioManager.Instance.StopMusicByPath("Level2/girl6");
			arrow1.gameObject.SetActive(true);
			girl.Play("lv2_7");
			text.DOText ("Now, I've ruined your shirt and wasted your time...", 3, true); 
			m_skip = true;
			AudioManager.Instance.PlayMusic("Level2/girl7",1,false, false, true);
		} else if (m_step == 13) {
			m_step = 14;
			girl.Play("breath_3");
			AudioManager.Instance.StopMusicByPath("Level2/girl7");
			arrow2.gameObject.SetActive(true);
			slots.Find("arm4").gameObject.SetActive(false);
			slots.Find("hand-r-1").gameObject.SetActive(false);
			man.Play("M2-04");
			text.DOText ("Never mind. I will buy a new one. Thanks for your help, Julie. See you then.", 5, true); 
			// Waits a very short time, at least one frame, after M2-04 starts and before moving
			// yan_Z to z = -0.033.
			yield return new WaitForSeconds(0.001f);
			slots.Find("yan_Z").SetPosZ (-0.033f);
			m_skip = true;
			AudioManager.Instance.PlayMusic("Level2/man4",1,false, false, true);
		} else {
			man.Play("breath5");
			talkUI.gameObject.SetActive(false);
			AudioManager.Instance.StopMusicByPath("Level2/man4");
			Level2PageManager.Instance.uiController.StartCoroutine (Level2PageManager.Instance.uiController.GoNext());
		}
	}

	/// <summary>
	/// Shows background children 1, 3 and 4, then places the first towel tool over child 2 and
	/// raises it by 80 local units (a local y of 100 becomes 180) before showing its hand hint.
	/// </summary>
	public void OpenDrawer()
	{
		bg.transform.GetChild (1).gameObject.SetActive (true);
		bg.transform.GetChild (3).gameObject.SetActive (true);
		bg.transform.GetChild (4).gameObject.SetActive (true);
		Level2PageManager.Instance.uiController.ToolTowl1.position = bg.transform.GetChild (2).position;
		Level2PageManager.Instance.uiController.ToolTowl1.SetLocalPosY (Level2PageManager.Instance.uiController.ToolTowl1.localPosition.y + 80);
		Level2PageManager.Instance.uiController.ToolTowl1.gameObject.SetActive (true);
		Level2PageManager.Instance.uiController.ToolTowl1.Find ("HandUITip").gameObject.SetActive (true);
	}

	/// <summary>
	/// Hides children 1 to 3 again; child 4 stays until HandShirtStart. It starts ShowAnim
	/// directly, without the m_skip check, to play beat 7.
	/// </summary>
	public void HandTowel()
	{
		Level2PageManager.Instance.uiController.ToolTowl1.Find ("HandUITip").DOKill ();
		Level2PageManager.Instance.uiController.ToolTowl1.Find ("HandUITip").gameObject.SetActive (false);
		bg.transform.GetChild (1).gameObject.SetActive (false);
		bg.transform.GetChild (2).gameObject.SetActive (false);
		bg.transform.GetChild (3).gameObject.SetActive (false);
		girl.Play ("breath_2");
		StartCoroutine (ShowAnim ());
	}

	/// <summary>
	/// Hides the Spine towel slot and shows the second towel tool together with its hint.
	/// </summary>
	public void WearTowelStart()
	{
		girl.GetComponent<SkeletonAnimator>().skeleton.FindSlot("towel").Visible = false;
		Level2PageManager.Instance.uiController.ToolTowl2.gameObject.SetActive (true);
		Level2PageManager.Instance.uiController.ToolTowl2.Find ("HandUITip").gameObject.SetActive (true);
	}

	/// <summary>
	/// Routed through OnClickSkip so the m_skip set in beat 8 is cleared, the click sound plays and
	/// the text is blanked before beat 9.
	/// </summary>
	public void WearTowel()
	{
		Level2PageManager.Instance.uiController.ToolTowl2.Find ("HandUITip").DOKill ();
		Level2PageManager.Instance.uiController.ToolTowl2.Find ("HandUITip").gameObject.SetActive (false);
		man.Play ("breath5");
		girl.Play ("breath");
		OnClickSkip ();
	}

	/// <summary>
	/// Hides the towel slot and background child 4, then shows the shirt tool with its hint.
	/// </summary>
	public void HandShirtStart()
	{
		girl.GetComponent<SkeletonAnimator>().skeleton.FindSlot("towel").Visible = false;
		bg.transform.GetChild (4).gameObject.SetActive (false);
		Level2PageManager.Instance.uiController.ToolShirt.gameObject.SetActive (true);
		Level2PageManager.Instance.uiController.ToolShirt.Find ("HandUITip").gameObject.SetActive (true);
	}

	public void HandShirt()
	{
		Level2PageManager.Instance.uiController.ToolShirt.Find ("HandUITip").DOKill ();
		Level2PageManager.Instance.uiController.ToolShirt.Find ("HandUITip").gameObject.SetActive (false);
		girl.Play ("breath_3");
		// Makes the towel slot visible again before beat 10 starts.
		girl.GetComponent<SkeletonAnimator>().skeleton.FindSlot("towel").Visible = true;
		StartCoroutine (ShowAnim ());
	}

	/// <summary>
	/// Advances only while m_skip is set. It kills the typing tween, blanks the text and stops
	/// every coroutine on this component, so an earlier beat still waiting cannot resume alongside
	/// the new one.
	/// </summary>
	public void OnClickSkip()
	{
		if (m_skip) {
			AudioManager.Instance.PlaySoundEffect ("UI/button_common");
			text.DOKill ();
			text.DOText (" ", 0, true); 
			m_skip = false;
			StopAllCoroutines ();
			StartCoroutine (ShowAnim ());
		}
	}

	void OnDisable()
	{
	}
}
