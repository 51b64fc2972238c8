/*
 * Drives the level's dialogue as a numbered step machine: each ShowAnim call runs the step held in
 * m_step, advances it, and returns. Dialogue steps type a line into text, play a speaker animation
 * and voice clip, and arm m_skip so OnClickSkip can move on to the next step. Steps 3, 7 and 10
 * hide the speech bubble and hand control to the UI controller's phone ringing, and for 7 and 10
 * also its timing game. The phone popup calls ShowAnim again when its messages end, so the story
 * resumes at step 4, 8 or 11. ShowAnim is started on this component so that OnClickSkip's
 * StopAllCoroutines can cancel it.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using Bones2D;
using System;
using DG.Tweening;

public class Level6PageStoryController : BaseView
{
    public Transform btnSkip;
    public Transform slots;
    public Animator girl;
    public Animator man;
    public Material mat;
    public RectTransform talkUI;
    public RectTransform arrow1;
    public RectTransform arrow2;
    public Text text;

    /// <summary>
    /// Set only after a dialogue line starts and cleared by OnClickSkip, so the skip button does
    /// nothing during the opening delay or while a phone sequence is running.
    /// </summary>
    bool m_skip;

    /// <summary>
    /// The step ShowAnim will run next; it starts at 1 and stops changing at 12, after which every
    /// call takes the final branch.
    /// </summary>
    int m_step = 1;

    void Awake()
    {

    }

    public void Init()
    {
        girl.Play("breath2");
    }

    protected override void PreLoadComplete()
    {
        base.PreLoadComplete();
    }

    public IEnumerator ShowAnim()
    {
        // Both pointers are hidden first so only the current speaker's pointer shows: arrow2 for
        // the girl's lines, arrow1 for the man's.
        arrow1.gameObject.SetActive(false);
        arrow2.gameObject.SetActive(false);

        if (m_step == 1)
        {
            yield return new WaitForEndOfFrame();

            // Advanced before the one-second wait; m_skip is still false then, so a skip tap
            // cannot start step 2 early.
            m_step = 2;
            yield return new WaitForSeconds(1f);
            talkUI.gameObject.SetActive(true);

            arrow2.gameObject.SetActive(true);

            girl.Play("lv6_1");
            // Types the line over 4.1 seconds with rich text enabled; OnClickSkip kills this tween
            // before moving on.
            text.DOText("So... I have to say I'm really sorry about this morning.", 4.1f, true, ScrambleMode.None, null);

            m_skip = true;
            AudioManager.Instance.PlayMusic("Level6/girl1", 1f, false, false, true);
        }
        else if (m_step == 2)
        {
            m_step = 3;
            girl.Play("breath2");
            AudioManager.Instance.StopMusicByPath("Level6/girl1");

            arrow1.gameObject.SetActive(true);
            man.Play("M6-01");
            text.DOText("My shirt is ruined.", 1.3f, true, ScrambleMode.None, null);

            m_skip = true;
            AudioManager.Instance.PlayMusic("Level6/man1", 1f, false, false, true);
        }
        else if (m_step == 3)
        {
            man.Play("breath2");
            AudioManager.Instance.StopMusicByPath("Level6/man1");
            m_step = 4;
            // Step 3 leaves m_skip false, so the story pauses here until the phone popup's ZoomOut
            // calls ShowAnim for step 4.
            talkUI.gameObject.SetActive(false);

            Level6PageManager.Instance.OnStart();
            Level6PageManager.Instance.uiController.StartCoroutine(Level6PageManager.Instance.uiController.PhoneRing());
        }
        else if (m_step == 4)
        {
            m_step = 5;
            talkUI.gameObject.SetActive(true);
            arrow2.gameObject.SetActive(true);

            girl.Play("lv6_2");
            text.DOText("I know Mr. Davis. I will make it up to you. What can I do for you?", 4.1f, true, ScrambleMode.None, null);

            m_skip = true;
            AudioManager.Instance.PlayMusic("Level6/girl2", 1f, false, false, true);
        }
        else if (m_step == 5)
        {
            m_step = 6;
            girl.Play("breath2");
            AudioManager.Instance.StopMusicByPath("Level6/girl2");
            arrow1.gameObject.SetActive(true);
            man.Play("M6-02");
            text.DOText("Well, I'm going on a business trip. Do you have time to be my assistant for 2 weeks?", 4.3f, true, ScrambleMode.None, null);
            m_skip = true;
            AudioManager.Instance.PlayMusic("Level6/man2", 1f, false, false, true);
        }
        else if (m_step == 6)
        {
            m_step = 7;
            AudioManager.Instance.StopMusicByPath("Level6/man2");
            arrow1.gameObject.SetActive(true);
            man.Play("M6-03");
            text.DOText("Minus the cost for a new shirt, you will have $5,000 in return.", 3.8f, true, ScrambleMode.None, null);
            m_skip = true;
            AudioManager.Instance.PlayMusic("Level6/man3", 1f, false, false, true);
        }
        else if (m_step == 7)
        {
            man.Play("breath2");
            AudioManager.Instance.StopMusicByPath("Level6/man3");
            m_step = 8;
            talkUI.gameObject.SetActive(false);
            Level6PageManager.Instance.uiController.StartCoroutine(Level6PageManager.Instance.uiController.PhoneRing());

            // Scales the characters down and the dinner up, then starts the 4-second tap-timing
            // loop that OnClickPhone checks.
            Level6PageManager.Instance.uiController.ChangeModel(true);
            Level6PageManager.Instance.uiController.OnGameStart();
        }
        else if (m_step == 8)
        {
            m_step = 9;
            talkUI.gameObject.SetActive(true);
            arrow2.gameObject.SetActive(true);
            girl.Play("lv6_3");
            text.DOText("Thank you, Mr. Davis! I will do my best to assist you. When is the trip?", 4.5f, true, ScrambleMode.None, null);
            m_skip = true;
            AudioManager.Instance.PlayMusic("Level6/girl3", 1f, false, false, true);
        }
        else if (m_step == 9)
        {
            m_step = 10;
            girl.Play("breath2");
            AudioManager.Instance.StopMusicByPath("Level6/girl3");
            arrow1.gameObject.SetActive(true);
            man.Play("M6-04");
            text.DOText("Tomorrow. I need you to pack up my stuff. Let's go.", 3.6f, true, ScrambleMode.None, null);
            m_skip = true;
            AudioManager.Instance.PlayMusic("Level6/man4", 1f, false, false, true);
        }
        else if (m_step == 10)
        {
            man.Play("breath2");
            AudioManager.Instance.StopMusicByPath("Level6/man4");
            m_step = 11;
            talkUI.gameObject.SetActive(false);
            Level6PageManager.Instance.uiController.StartCoroutine(Level6PageManager.Instance.uiController.PhoneRing());
            Level6PageManager.Instance.uiController.OnGameStart();
            Level6PageManager.Instance.uiController.ChangeModel(true);
        }
        else if (m_step == 11)
        {
            m_step = 12;
            talkUI.gameObject.SetActive(true);
            arrow2.gameObject.SetActive(true);
            girl.Play("lv6_4");
            text.DOText("I get it, Mr. Davis. Let's go pack your stuff.", 2.6f, true, ScrambleMode.None, null);
            m_skip = true;
            AudioManager.Instance.PlayMusic("Level6/girl4", 1f, false, false, true);
        }
        else
        {
            // Reached at step 12 and on any later call; m_step is not advanced, so another call
            // runs this ending and GoNext again.
            girl.Play("breath2");
            talkUI.gameObject.SetActive(false);
            AudioManager.Instance.StopMusicByPath("Level6/girl4");

            Level6PageManager.Instance.uiController.StartCoroutine(Level6PageManager.Instance.uiController.GoNext());
        }
    }

    public void OnClickSkip()
    {
        if (m_skip)
        {
            AudioManager.Instance.PlaySoundEffect("UI/button_common", 1f, 0f, true);

            // Stops the typing tween and blanks the text with a zero-length tween to a single
            // space, so the next line types into an empty box.
            text.DOKill();
            text.DOText(" ", 0f, true, ScrambleMode.None, null);
            m_skip = false;
            // Cancels any ShowAnim still waiting on this component before starting the next step,
            // so a step paused in its wait does not run alongside the new one.
            StopAllCoroutines();
            StartCoroutine(ShowAnim());
        }
    }

    public void changeCap()
    {
        // Looks up slots/re_hat, then that object's own child also named re_hat, and shows the
        // inner object.
        Transform tr = slots.Find("re_hat");
        tr.Find("re_hat").gameObject.SetActive(true);
    }

    /// <summary>
    /// Downloads an image from url, sets it on mat under the property named meshName, and swaps the
    /// girl armature's sprite frame of that name to use it. callBack runs after the download
    /// whether or not the texture branch ran, and the request is disposed last.
    /// </summary>
    public IEnumerator ChangeSkin(string meshName, string url, Action callBack = null)
    {
        WWW www = new WWW(url);
        yield return www;

        if (www.isDone)
        {
            Texture2D tex = www.textureNonReadable;
            mat.SetTexture(meshName, tex);

            Armature armature = girl.transform.GetComponent<Armature>();
            armature.ChangeSpriteFrame(meshName, tex, mat, true);
        }

        if (callBack != null)
        {
            callBack();
        }

        www.Dispose();
    }

    void OnDisable()
    {
    }
}
