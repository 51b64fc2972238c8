/*
 * Drives level 1's dialogue as a step machine. Each call to ShowAnim reads m_step, advances it and
 * plays one line: it sets the speaker's animation, types the caption, lights an arrow and plays
 * the voice clip while stopping the previous one. OnClickSkip accepts a tap only while m_skip is
 * true, clears the caption, stops this component's coroutines and calls ShowAnim for the next
 * step. Step 7 hands off to the level manager's OnStart, step 9 plays a scripted spill with a
 * DOTween sequence, and the last step starts the UI controller's GoNext.
 */
using System;
using DG.Tweening;
using Spine.Unity;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class Level1PageStoryController : BaseView
{
    public Transform btnSkip;
    public Transform slots;

    [Space]
    public RectTransform talkUI;
    public RectTransform arrow1, arrow2;

    public Image block;
    public Text text;

    public Animator girl;
    public Animator sister;
    public Animator man;

    public Material mat;

    /// <summary>
    /// Set to true once a line starts typing and cleared by OnClickSkip, so each line accepts one
    /// skip tap. Step 7 leaves it false, and step 9 sets it only once its sequence completes.
    /// </summary>
    private bool m_skip;
    /// <summary>
    /// The step to play on the next ShowAnim call; it starts at 1, and each branch except the last
    /// raises it by one.
    /// </summary>
    private int m_step = 1;

    private void Awake()
    {

    }

    public void Init()
    {
        // The dress slot stays hidden until changeClothes shows it.
        girl.GetComponent<SkeletonAnimator>().skeleton.FindSlot("dress").Visible = false;
        girl.Play("breath");
    }

    protected override void PreLoadComplete()
    {
        base.PreLoadComplete();
    }

    public IEnumerator ShowAnim()
    {
        arrow1.gameObject.SetActive(false);
        arrow2.gameObject.SetActive(false);

        // The first step waits a frame and then one second before showing the talk bubble; m_skip
        // is still false then, so taps do nothing during that wait.
        if(m_step == 1)
        {
            yield return new WaitForEndOfFrame();

            m_step = 2;

            yield return new WaitForSeconds(1.0f);
            
            talkUI.gameObject.SetActive(true);
            arrow1.gameObject.SetActive(true);

            sister.Play("lv1_1");
            // The second argument is the typing time in seconds and the third turns on rich text.
            text.DOText("Morning Julie!", 1.0f, true);
            m_skip = true;
            AudioManager.Instance.PlayMusic("Level1/sister1");
        }
        else if (m_step == 2)
        {
            m_step = 3;

            // The previous speaker's clip is stopped by path before the new one starts, so two
            // voices do not overlap when a line is skipped early.
            sister.Play("breathe");
            AudioManager.Instance.StopMusicByPath("Level1/sister1");

            arrow2.gameObject.SetActive(true);
            girl.Play("lv1_1");
            text.DOText("Morning Melissa!", 1.1f, true);
            m_skip = true;
            AudioManager.Instance.PlayMusic("Level1/girl1");
        }
        else if (m_step == 3)
        {
            m_step = 4;
            girl.Play("breath");
            AudioManager.Instance.StopMusicByPath("Level1/girl1");
            arrow1.gameObject.SetActive(true);

            sister.Play("lv1_2");
            text.DOText("I’m so glad you came here to help! It's been really busy lately.", 3.5f, true);
            m_skip = true;
            AudioManager.Instance.PlayMusic("Level1/sister2");

        }
        else if (m_step == 4)
        {
            m_step = 5;

            sister.Play("breathe");
            AudioManager.Instance.StopMusicByPath("Level1/sister2");
            
            arrow2.gameObject.SetActive(true);
            girl.Play("lv1_2");
            text.DOText("That’s alright! I'd love to learn how to run a coffee shop!", 3.3f, true);
            m_skip = true;
            AudioManager.Instance.PlayMusic("Level1/girl2");

        }
        else if (m_step == 5)
        {
            m_step = 6;
            girl.Play("breath");
            AudioManager.Instance.StopMusicByPath("Level1/girl2");
            arrow1.gameObject.SetActive(true);
            sister.Play("lv1_3");
            text.DOText("Today is your first day on the job. Let me know if you need any help!", 3.5f, true);
            m_skip = true;
            AudioManager.Instance.PlayMusic("Level1/sister3");

        }
        else if (m_step == 6)
        {
            m_step = 7;

            sister.Play("breathe");
            AudioManager.Instance.StopMusicByPath("Level1/sister3");

            arrow2.gameObject.SetActive(true);
            girl.Play("lv1_3");
            text.DOText("No problem! ", 1.0f, true);
            m_skip = true;
            AudioManager.Instance.PlayMusic("Level1/girl3");

        }
        else if (m_step == 7)
        {
            m_step = 8;

            girl.Play("breath");
            AudioManager.Instance.StopMusicByPath("Level1/girl3");

            // Step 7 moves the characters aside, hides the bubble and leaves m_skip false, so the
            // skip button does nothing while the level's UI runs.
            girl.transform.DOMoveX(1.0f, 1);
            sister.transform.DOMoveX(6.0f, 1);
            talkUI.gameObject.SetActive(false);

            Level1PageManager.Instance.OnStart();
        }
        else if (m_step == 8)
        {
            m_step = 9;
            girl.gameObject.SetActive(true);
            sister.gameObject.SetActive(true);
            talkUI.gameObject.SetActive(true);

            girl.transform.Find("tray").gameObject.SetActive(false);

            girl.Play("lv1_4");
            text.DOText("The coffee will be ready in a minute!", 1.7f, true);
            m_skip = true;
            AudioManager.Instance.PlayMusic("Level1/girl4");

        }
        else if (m_step == 9)
        {
            m_step = 10;
            AudioManager.Instance.StopMusicByPath("Level1/girl4");

            talkUI.gameObject.SetActive(false);

            // The sequence runs a 3 s walk, two 0.05 s shakes of the view background, a 1.5 s fade
            // to black, 0.1 s moves of the girl and the man into place while the screen is black,
            // and a 1.5 s fade back, 6.3 s in total.
            var seq = DOTween.Sequence();
            seq.Append(girl.transform.DOMoveX(-6.0f, 3));
            //摇动桌子
            seq.Append(Level1PageManager.Instance.viewController.bg.transform.DOMoveY(0.4f, 0.05f));
            seq.Append(Level1PageManager.Instance.viewController.bg.transform.DOMoveY(0f, 0.05f));
            seq.Append(block.DOFade(1, 1.5f));
            seq.Append(girl.transform.DOMoveX(1, 0.1f));
            seq.Append(man.transform.DOMoveX(-1.5f, 0.1f));
            seq.Append(block.DOFade(0, 1.5f));
            seq.Play();

           
            // The block layer shown here stays until the sequence's OnComplete calls
            // BlockLayer.Remove.
            BlockLayer.Show("HUGS1006/BlockLayer2");

            yield return new WaitForSeconds(2.5f);
            // The overturn sound plays 2.5 s in. At 4 s, partway through the fade to black, the
            // girl returns to breath and her coffee slot is hidden.
            AudioManager.Instance.PlaySoundEffect("Level1/overturn");

            yield return new WaitForSeconds(1.5f);
            girl.Play("breath");
            girl.GetComponent<SkeletonAnimator>().skeleton.FindSlot("coffee").Visible = false;

            // OnComplete is attached after 4 s of waits, but it still fires at the 6.3 s end
            // because the sequence is still running.
            seq.OnComplete(() =>
            {
                BlockLayer.Remove();

                talkUI.gameObject.SetActive(true);
                arrow1.gameObject.SetActive(true);

                girl.Play("lv1_5");
                text.DOText("Oh, I'm so sorry!! Sir, are you alright?", 3, true);
                m_skip = true;
                AudioManager.Instance.PlayMusic("Level1/girl5");
            });

        }
        else if (m_step == 10)
        {
            m_step = 11;
            girl.Play("breath");
            AudioManager.Instance.StopMusicByPath("Level1/girl5");
            arrow2.gameObject.SetActive(true);

            man.Play("M1-01");
            text.DOText("I don't think so.", 1.2f, true);
            m_skip = true;
            AudioManager.Instance.PlayMusic("Level1/man");
        }
        else if (m_step == 11)
        {
            m_step = 12;
            man.Play("breath1");
            AudioManager.Instance.StopMusicByPath("Level1/man");
            arrow1.gameObject.SetActive(true);

            girl.Play("lv1_6");
            text.DOText("Come with me to the lounge. Take your shirt off and I will help you clean it all up.", 4, true);
            m_skip = true;
            AudioManager.Instance.PlayMusic("Level1/girl6");
        }
        else if (m_step == 12)
        {
            m_step = 13;

            girl.Play("breath");
            AudioManager.Instance.StopMusicByPath("Level1/girl6");
            arrow2.gameObject.SetActive(true);

            text.DOText("...", 1, true);
            m_skip = true;
        }
        else if (m_step == 13)
        {
            m_step = 14;
            man.Play("breath1");
            AudioManager.Instance.StopMusicByPath("Level1/man");
            arrow1.gameObject.SetActive(true);

            girl.Play("lv1_7");
            text.DOText("Come on, or you’ll be late for work!", 1.9f, true);
            m_skip = true;
            AudioManager.Instance.PlayMusic("Level1/girl7");
        }
        else
        {
            // The last branch does not change m_step, so any further call repeats it.
            girl.Play("breath");
            AudioManager.Instance.StopMusicByPath("Level1/girl7");

            talkUI.gameObject.SetActive(false);
            Level1PageManager.Instance.uiController.StartCoroutine(Level1PageManager.Instance.uiController.GoNext());
        }
        
    }

    public void OnClickSkip()
    {
        if (m_skip)
        {
            AudioManager.Instance.PlaySoundEffect("UI/button_common");
            // DOKill(false) stops the typing without completing it, and the zero-length DOText
            // sets the caption to a single space before the next line types.
            text.DOKill(false);
            text.DOText(" ", 0);
            m_skip = false;

            // StopAllCoroutines ends every coroutine on this component, including a ChangeSkin
            // download if one was started here, in which case its callback never runs.
            StopAllCoroutines();
            StartCoroutine(ShowAnim());
        }
    }

    public void changeClothes()
    {
        // Swaps the girl's outfit by showing the dress slot and hiding the changfu slot.
        girl.GetComponent<SkeletonAnimator>().skeleton.FindSlot("dress").Visible = true;
        girl.GetComponent<SkeletonAnimator>().skeleton.FindSlot("changfu").Visible = false;
    }
    public IEnumerator ChangeSkin(string meshName, string url, Action callBack = null)
    {
        // Downloads an image from url, puts it on mat under meshName and swaps the matching sprite
        // frame on the girl's Bones2D armature. The callback runs after the download in either
        // branch, and the WWW is disposed last.
        WWW www = new WWW(url);
        yield return www;

        if (www.isDone)
        {
            Texture2D tex = www.textureNonReadable;

            mat.SetTexture(meshName, tex);

            Bones2D.Armature armature = girl.transform.GetComponent<Bones2D.Armature>();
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
