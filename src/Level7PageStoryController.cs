/*
 * Plays a level's dialogue scene as a numbered chain of beats, and each call of the ShowAnim
 * coroutine runs one beat. A beat switches the two Animators between talking and idle states,
 * types a line into the text with DOTween, turns on one of two speaker arrows and swaps the voice
 * clip. The player moves on with OnClickSkip, which acts only after a beat has set m_skip. Beats
 * that hand control to gameplay leave m_skip false, and Level7PageUIController restarts ShowAnim
 * when that gameplay ends. After the last beat, the end of the scene is passed to the UI
 * controller's GoNext.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;

public class Level7PageStoryController : BaseView
{

    public Transform btnSkip;
    public Transform slots;
    public RectTransform talkUI;
    public RectTransform arrow1;
    public RectTransform arrow2;
    public Text text;
    public Animator man;
    public Animator girl;
    public AudioClip bgMusic2;

    /// <summary>
    /// Gate for OnClickSkip. It is set true once a beat has started its line and cleared on the
    /// click, so a second click cannot start another beat before the coroutine restarts.
    /// </summary>
    private bool m_skip;
    /// <summary>
    /// Index of the next beat ShowAnim will run, starting at 1. Every waiting branch except the
    /// first sets it before waiting, so a restart after StopAllCoroutines moves on to the next beat
    /// instead of replaying the same one.
    /// </summary>
    private int m_step = 1;

    private void Awake()
    {

    }

    public void Init()
    {
        // Starts the girl animator in the same idle state that the beats return her to between her
        // lines.
        girl.Play("breath2");
    }

    protected override void PreLoadComplete()
    {
        base.PreLoadComplete();
    }

    //剧情动画
    public IEnumerator ShowAnim()
    {
        // Both arrows are cleared at the start of every beat. Each speaking beat then turns on
        // arrow1 for the girl animator's lines or arrow2 for the man animator's lines.
        arrow1.gameObject.SetActive(false);
        arrow2.gameObject.SetActive(false);

        if (m_step == 1)
        {
            // The first beat waits a frame and then one second before any dialogue. m_skip is
            // still false here, so clicks during the pause are ignored.
            yield return new WaitForEndOfFrame();
            m_step = 2;
            yield return new WaitForSeconds(1);
            talkUI.gameObject.SetActive(true);
            arrow1.gameObject.SetActive(true);
            girl.Play("lv7_1");
            // DOText types the string over the given number of seconds (here 3.2) with rich text
            // enabled.
            text.DOText("Mr. Davis, are we going to do business on the coast?", 3.2f, true, ScrambleMode.None, null);
            // The two body slots are switched to manual Z order only here, at the first beat.
            // Later beats do not repeat this.
            slots.Find("body1").GetComponent<Bones2D.Slot>().manualZ = true;
            slots.Find("body2").GetComponent<Bones2D.Slot>().manualZ = true;
            m_skip = true;
            AudioManager.Instance.PlayMusic("Level7/girl1", 1, false, false, true);
        }
        else if (m_step == 2)
        {
            m_step = 3;
            girl.Play("breath2");
            // Each speaking beat stops the previous beat's voice clip by its path before playing
            // its own, so one voice line does not run under the next.
            AudioManager.Instance.StopMusicByPath("Level7/girl1");
            arrow2.gameObject.SetActive(true);
            man.Play("M7-01");
            text.DOText("No. The meeting has been cancelled. We are just here to enjoy the sunshine.", 4.2f, true, ScrambleMode.None, null);
            m_skip = true;
            AudioManager.Instance.PlayMusic("Level7/man1", 1, false, false, true);
        }
        else if (m_step == 3)
        {
            m_step = 4;
            man.Play("breath3");
            AudioManager.Instance.StopMusicByPath("Level7/man1");
            arrow1.gameObject.SetActive(true);
            girl.Play("lv7_2");
            text.DOText("But...", 0.7f, true, ScrambleMode.None, null);
            m_skip = true;
            AudioManager.Instance.PlayMusic("Level7/girl2", 1, false, false, true);
        }
        else if (m_step == 4)
        {
            m_step = 5;
            girl.Play("breath2");
            AudioManager.Instance.StopMusicByPath("Level7/girl2");
            arrow2.gameObject.SetActive(true);
            man.Play("M7-02");
            text.DOText("Come on. Help me put some sunscreen on.", 1.9f, true, ScrambleMode.None, null);
            m_skip = true;
            AudioManager.Instance.PlayMusic("Level7/man2", 1, false, false, true);
        }
        else if (m_step == 5)
        {
            // This beat hands over to gameplay: it hides the dialogue, slides in the third tool
            // bar and scales the model to 1.1. m_skip stays false, so skip clicks are ignored
            // until OnClickComplete shrinks the model and restarts this coroutine.
            man.Play("breath3");
            AudioManager.Instance.StopMusicByPath("Level7/man2");
            m_step = 6;
            talkUI.gameObject.SetActive(false);
            Level7PageManager.Instance.uiController.ShowThirdBar();
            Level7PageManager.Instance.viewController.model.DOScale(1.1f, 0.5f);
        }
        else if (m_step == 6)
        {
            m_step = 7;
            girl.Play("breath_shy");
            talkUI.gameObject.SetActive(true);
            arrow2.gameObject.SetActive(true);
            man.Play("M7-03");
            text.DOText("Your hands are so cold.", 1.4f, true, ScrambleMode.None, null);
            m_skip = true;
            AudioManager.Instance.PlayMusic("Level7/man3", 1, false, false, true);
        }
        else if (m_step == 7)
        {
            m_step = 8;
            man.Play("breath3");
            AudioManager.Instance.StopMusicByPath("Level7/man3");
            arrow1.gameObject.SetActive(true);
            girl.Play("lv7_3");
            text.DOText("Sorry, Mr. Davis...the wind is a bit strong...", 3.2f, true, ScrambleMode.None, null);
            m_skip = true;
            AudioManager.Instance.PlayMusic("Level7/girl3", 1, false, false, true);
        }
        else if (m_step == 8)
        {
            m_step = 9;
            girl.Play("breath_shy");
            AudioManager.Instance.StopMusicByPath("Level7/girl3");
            arrow2.gameObject.SetActive(true);
            man.Play("M7-04");
            text.DOText("And, you are blushing, is it because of me?", 2.9f, true, ScrambleMode.None, null);
            m_skip = true;
            AudioManager.Instance.PlayMusic("Level7/man4", 1, false, false, true);
        }
        else if (m_step == 9)
        {
            m_step = 10;
            man.Play("breath3");
            AudioManager.Instance.StopMusicByPath("Level7/man4");
            arrow1.gameObject.SetActive(true);
            girl.Play("lv7_4");
            text.DOText("No...I mean yes...I... I...", 4.1f, true, ScrambleMode.None, null);
            m_skip = true;
            AudioManager.Instance.PlayMusic("Level7/girl4", 1, false, false, true);
        }
        else if (m_step == 10)
        {
            m_step = 11;
            girl.Play("breath_shy");
            AudioManager.Instance.StopMusicByPath("Level7/girl4");
            arrow2.gameObject.SetActive(true);
            // The skip button stays hidden while this beat types its line in two timed parts: 2 s
            // of text, a 2.1 s wait, a blank, a 0.1 s pause, then 2.7 s of text.
            btnSkip.gameObject.SetActive(false);
            man.Play("M7-05");
            AudioManager.Instance.PlayMusic("Level7/man5", 1, false, false, true);

            text.DOText("Melissa has already told me everything. ", 2f, true, ScrambleMode.None, null);
            yield return new WaitForSeconds(2.1f);
            // A zero-duration DOText with a blank string clears the first sentence before the
            // second one is typed.
            text.DOText(" ", 0, true, ScrambleMode.None, null);
            yield return new WaitForSeconds(0.1f);
            text.DOText("I know what your feelings are, and I think that you should know mine.", 2.7f, true, ScrambleMode.None, null);

            btnSkip.gameObject.SetActive(true);
            // m_skip is set only after the two-part line is under way, so a click cannot restart
            // the coroutine in the middle of the sequence.
            m_skip = true;
        }
        else if (m_step == 11)
        {
            // The man speaks two beats in a row, so there is no idle call here. He goes straight
            // from M7-05 to M7-06.
            m_step = 12;
            AudioManager.Instance.StopMusicByPath("Level7/man5");
            arrow2.gameObject.SetActive(true);
            man.Play("M7-06");
            text.DOText("I fell in love with you at first sight when you poured a cup of coffee all over my shirt.", 4.3f, true, ScrambleMode.None, null);
            m_skip = true;
            AudioManager.Instance.PlayMusic("Level7/man6", 1, false, false, true);
        }
        else if (m_step == 12)
        {
            m_step = 13;
            man.Play("breath3");
            AudioManager.Instance.StopMusicByPath("Level7/man6");
            arrow1.gameObject.SetActive(true);
            girl.Play("lv7_5");
            text.DOText("Mr. Davis...", 1.6f, true, ScrambleMode.None, null);
            m_skip = true;
            AudioManager.Instance.PlayMusic("Level7/girl5", 1, false, false, true);
        }
        else if (m_step == 13)
        {
            m_step = 14;
            girl.Play("breath_shy");
            AudioManager.Instance.StopMusicByPath("Level7/girl5");
            arrow2.gameObject.SetActive(true);
            man.Play("M7-07");
            text.DOText("Call me Robben.", 0.9f, true, ScrambleMode.None, null);
            m_skip = true;
            AudioManager.Instance.PlayMusic("Level7/man7", 1, false, false, true);
        }
        else if (m_step == 14)
        {
            m_step = 15;
            man.Play("breath3");
            AudioManager.Instance.StopMusicByPath("Level7/man7");
            arrow1.gameObject.SetActive(true);
            girl.Play("lv7_6");
            text.DOText("Robben...", 0.9f, true, ScrambleMode.None, null);
            m_skip = true;
            AudioManager.Instance.PlayMusic("Level7/girl6", 1, false, false, true);
        }
        else if (m_step == 15)
        {
            m_step = 16;
            girl.Play("breath_shy");
            AudioManager.Instance.StopMusicByPath("Level7/girl6");
            arrow2.gameObject.SetActive(true);
            man.Play("M7-08");
            text.DOText("Come here. I have something to give you. Open the box.", 3.1f, true, ScrambleMode.None, null);
            m_skip = true;
            AudioManager.Instance.PlayMusic("Level7/man8", 1, false, false, true);
        }
        else if (m_step == 16)
        {
            // This is the second hand-over: the dialogue hides, the manager's OnStart runs and the
            // gift popup opens. m_skip is left false, so the next beat has to be started by
            // another caller.
            m_step = 17;
            man.Play("breath3");
            AudioManager.Instance.StopMusicByPath("Level7/man8");
            talkUI.gameObject.SetActive(false);
            Level7PageManager.Instance.OnStart();
            Level7PageManager.Instance.uiController.giftPop.gameObject.SetActive(true);
        }
        else if (m_step == 17)
        {
            m_step = 18;
            girl.Play("breath_shy");

            // The background music changes to bgMusic2, and the next line waits three seconds
            // before the dialogue returns.
            AudioManager.Instance.PlayBgMusic(bgMusic2, true);

            yield return new WaitForSeconds(3);

            talkUI.gameObject.SetActive(true);
            arrow2.gameObject.SetActive(true);
            man.Play("M7-09");
            text.DOText("Do you like it?", 0.9f, true, ScrambleMode.None, null);
            m_skip = true;
            AudioManager.Instance.PlayMusic("Level7/man9", 1, false, false, true);
        }
        else if (m_step == 18)
        {
            m_step = 19;
            man.Play("breath3");
            AudioManager.Instance.StopMusicByPath("Level7/man9");
            arrow1.gameObject.SetActive(true);
            girl.Play("lv7_7");
            text.DOText("Of course. How did you know it was my birthday? I love this music box!", 5.2f, true, ScrambleMode.None, null);
            m_skip = true;
            AudioManager.Instance.PlayMusic("Level7/girl7", 1, false, false, true);
        }
        else if (m_step == 19)
        {
            m_step = 20;
            girl.Play("breath_shy");
            AudioManager.Instance.StopMusicByPath("Level7/girl7");
            arrow2.gameObject.SetActive(true);
            man.Play("M7-10");
            text.DOText("It’s more than that. Come on let's take a photo.", 2.5f, true, ScrambleMode.None, null);
            m_skip = true;
            AudioManager.Instance.PlayMusic("Level7/man10", 1, false, false, true);
        }
        else if (m_step == 20)
        {
            // This is the third hand-over: the photo popup is shown, and one second later the
            // music box is hidden. m_skip stays false here as well.
            m_step = 21;
            AudioManager.Instance.StopMusicByPath("Level7/man10");
            talkUI.gameObject.SetActive(false);
            PhotoController.Show("PhotoPop", null);
            yield return new WaitForSeconds(1);
            Level7PageManager.Instance.uiController.musicBox.gameObject.SetActive(false);
        }
        else if (m_step == 21)
        {
            m_step = 22;
            man.Play("breath3");
            talkUI.gameObject.SetActive(true);
            arrow1.gameObject.SetActive(true);
            girl.Play("lv7_8");
            text.DOText("Robben, this is such a precious gift! I will take such good care of it. You are so sweet!", 6.4f, true, ScrambleMode.None, null);
            m_skip = true;
            AudioManager.Instance.PlayMusic("Level7/girl8", 1, false, false, true);
        }
        else if (m_step == 22)
        {
            m_step = 23;
            girl.Play("breath_shy");
            AudioManager.Instance.StopMusicByPath("Level7/girl8");
            arrow2.gameObject.SetActive(true);
            man.Play("M7-11");
            text.DOText("I’m glad you like it, I love you Julie.", 2.5f, true, ScrambleMode.None, null);
            m_skip = true;
            AudioManager.Instance.PlayMusic("Level7/man11", 1, false, false, true);
        }
        else
        {
            // Past the last beat (m_step 23 or more, since this branch leaves m_step unchanged),
            // the dialogue closes. GoNext runs on the UI controller's own coroutine runner, so
            // StopAllCoroutines on this component does not reach it.
            talkUI.gameObject.SetActive(false);
            AudioManager.Instance.StopMusicByPath("Level7/man11");
            Level7PageManager.Instance.uiController.StartCoroutine(Level7PageManager.Instance.uiController.GoNext());
        }
    }

    public void OnClickSkip()
    {
        // Advancing works by restarting ShowAnim. The running typing tween is killed and the text
        // blanked so the old line stops typing, m_skip is cleared against double clicks, and
        // StopAllCoroutines ends any beat still waiting before the beat at m_step starts.
        if (m_skip)
        {
            AudioManager.Instance.PlaySoundEffect("UI/button_common", 1, 0, true);
            text.DOKill();
            text.DOText(" ", 0, true, ScrambleMode.None, null);
            m_skip = false;
            StopAllCoroutines();
            StartCoroutine(ShowAnim());
        }
    }

    void OnDisable()
    {

    }
}
