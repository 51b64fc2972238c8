/*
 * Plays a scripted dialogue as a step machine. Each call to ShowAnim runs the branch for the
 * current m_step and advances the step. It then types one line, plays character animations and
 * starts a voice clip. Only OnClickSkip moves the dialogue on, by restarting ShowAnim. After the
 * eighth line, the closing branch hides the characters and hands control to the page manager's
 * OnStart.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

public class Level5PageStoryController : BaseView
{
    public Transform btnSkip;
    public RectTransform talkUI;
    public RectTransform arrow1;
    public RectTransform arrow2;
    public Text text;
    public Animator man;
    public Animator girl;
    public Animator sister;
    /// <summary>
    /// A one-shot latch that each branch sets once its line has started. OnClickSkip consumes it,
    /// so clicks during a branch's waits, or a second click on the same line, do nothing.
    /// </summary>
    bool m_skip = false;
    /// <summary>
    /// Steps 1 to 8 each play one line, and any other value runs the closing branch. The step is
    /// advanced inside each branch, so a restart after StopAllCoroutines moves on instead of
    /// replaying the line.
    /// </summary>
    int m_step = 1;

    void Awake()
    {
    }

    public void Init()
    {
        // A slot on the girl's Spine skeleton is hidden before the story begins.
        girl.GetComponent<SkeletonAnimator>().skeleton.FindSlot("changfu").Visible = false;
    }

    protected override void PreLoadComplete()
    {
        base.PreLoadComplete();
    }


    public IEnumerator ShowAnim()
    {
        // Both speaker arrows are cleared on every call. Each branch then shows only the arrow for
        // its speaker: arrow1 for the sister or girl, arrow2 for the man.
        arrow1.gameObject.SetActive(false);
        arrow2.gameObject.SetActive(false);
        if (m_step == 1)
        {
            // A frame and then a second pass before the first line. m_step moves to 2 in between,
            // so a restart continues with the next step.
            yield return new WaitForEndOfFrame();
            m_step = 2;
            yield return new WaitForSeconds(1.0f);
            talkUI.gameObject.SetActive(true);
            arrow1.gameObject.SetActive(true);
            sister.Play("lv5_1");
            text.DOText("Good evening! Oh hi, Mr. Davis. Wait a minute, Julie has something she wants to say to you. Come on Julie!", 6.4f, true);
            m_skip = true;
            AudioManager.Instance.PlayMusic("Level5/sister1", 1f, false, false, true);
        }
        else if (m_step == 2)
        {
            m_step = 3;
            sister.Play("breathe");
            AudioManager.Instance.StopMusicByPath("Level5/sister1");
            talkUI.gameObject.SetActive(false);
            // The sister leaves over 2 s and then the girl enters over 2 s. Each wait matches its
            // tween duration, so the line starts only after both moves finish.
            sister.transform.DOMoveX(6.0f, 2);
            yield return new WaitForSeconds(2);
            girl.transform.DOMoveX(1.6f, 2);
            yield return new WaitForSeconds(2.0f);

            talkUI.gameObject.SetActive(true);
            arrow1.gameObject.SetActive(true);
            girl.Play("lv5_1");
            text.DOText("Oh, good...good evening Mr. Davis.", 3.5f, true);
            m_skip = true;
            AudioManager.Instance.PlayMusic("Level5/girl1", 1f, false, false, true);
        }
        else if (m_step == 3)
        {
            m_step = 4;
            girl.Play("breath");
            AudioManager.Instance.StopMusicByPath("Level5/girl1");
            arrow2.gameObject.SetActive(true);
            man.Play("M5-01");
            text.DOText("Nice to see you again.", 1.1f, true);
            m_skip = true;
            AudioManager.Instance.PlayMusic("Level5/man1", 1f, false, false, true);
        }
        else if (m_step == 4)
        {
            m_step = 5;
            man.Play("breath2");
            AudioManager.Instance.StopMusicByPath("Level5/man1");
            arrow1.gameObject.SetActive(true);
            // Skip is hidden while the first of two chained lines types. The 5.1 s wait covers the
            // 5.0 s type-out, the blank clears the text, and skip returns only for the second
            // line.
            btnSkip.gameObject.SetActive(false);
            girl.Play("lv5_2");
            AudioManager.Instance.PlayMusic("Level5/girl2", 1f, false, false, true);
            text.DOText("Nice to see you, too. Hmmm...what would you like to order today?", 5.0f, true);
            yield return new WaitForSeconds(5.1f);
            text.DOText(" ", 0, true);
            yield return new WaitForSeconds(0.1f);
            text.DOText("We have cakes, hamburgers, salad, bread...and...and...", 5.8f, true);
            btnSkip.gameObject.SetActive(true);
            m_skip = true;
        }
        else if (m_step == 5)
        {
            m_step = 6;
            girl.Play("breath");
            AudioManager.Instance.StopMusicByPath("Level5/girl2");
            arrow2.gameObject.SetActive(true);
            man.Play("M5-02");
            text.DOText("Relax. I don't bite. Did you have dinner already?", 3.1f, true);
            m_skip = true;
            AudioManager.Instance.PlayMusic("Level5/man2", 1f, false, false, true);
        }
        else if (m_step == 6)
        {
            m_step = 7;
            man.Play("breath2");
            AudioManager.Instance.StopMusicByPath("Level5/man2");
            arrow1.gameObject.SetActive(true);
            girl.Play("lv5_3");
            text.DOText("No... why?", 1.6f, true);
            m_skip = true;
            AudioManager.Instance.PlayMusic("Level5/girl3", 1f, false, false, true);
        }
        else if (m_step == 7)
        {
            m_step = 8;
            girl.Play("breath");
            AudioManager.Instance.StopMusicByPath("Level5/girl3");
            arrow2.gameObject.SetActive(true);
            man.Play("M5-03");
            text.DOText("Come with me to get dinner. I'm starving.", 1.8f, true);
            m_skip = true;
            AudioManager.Instance.PlayMusic("Level5/man3", 1f, false, false, true);
        }
        else if (m_step == 8)
        {
            m_step = 9;
            man.Play("breath2");
            AudioManager.Instance.StopMusicByPath("Level5/man3");
            arrow1.gameObject.SetActive(true);
            girl.Play("lv5_4");
            text.DOText("Hmm...oh...OK? I do owe you a meal... Please, wait a second. I'm going to go get changed.", 8.3f, true);
            m_skip = true;
            AudioManager.Instance.PlayMusic("Level5/girl4", 1f, false, false, true);
        }
        else
        {
            // Reached on the click after step 8's line. It stops the last voice clip and passes
            // control to the page manager.
            man.gameObject.SetActive(false);
            girl.gameObject.SetActive(false);
            talkUI.gameObject.SetActive(false);
            AudioManager.Instance.StopMusicByPath("Level5/girl4");
            Level5PageManager.Instance.OnStart();
        }
    }

    public void OnClickSkip()
    {
        if (m_skip)
        {
            AudioManager.Instance.PlaySoundEffect("UI/button_common");
            // Killing the tween stops the current line from typing further before it is blanked.
            // StopAllCoroutines cancels any pending wait in the current branch, so the restarted
            // ShowAnim runs the next step cleanly.
            text.DOKill();
            text.DOText(" ", 0, true);
            m_skip = false;
            StopAllCoroutines();
            StartCoroutine(ShowAnim());
        }
    }

    void OnDisable()
    {
    }
}
