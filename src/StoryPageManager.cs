/*
 * Plays a short intro story in steps, then sends the player to the map through the LoadingPage
 * scene. m_step selects what StartStory does on each call: step 1 types two lines after the
 * loading overlay is removed, steps 2 and 3 each switch animation, voice clip and line, and any
 * later call ends the story. Only a skip click advances past a step, and only while m_skip is set.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.SceneManagement;

public class StoryPageManager : GamePageManager
{
    [Space(20)]
    public SpriteRenderer bg;
    public Transform btnSkip;
    public RectTransform talkUI;
    public Text text;
    public Animator girl;
    bool m_skip;
    int m_step = 1;

    protected override void Init()
    {
        bg.sprite = BasePageManager.loadedSprite["HUGS1006/Lv1/bg.jpg"];
        girl.Play("breathe1");
    }

    protected override void OnLoadingRemoved()
    {
        ModuleManager.Instance.EnterModule("comb1.0_story");
        StartCoroutine(StartStory());
    }

    IEnumerator StartStory()
    {
        if (m_step == 1)
        {
            // Step 1 waits 6.2 s in all before the second line and the skip button appear, so the
            // first line types out uninterrupted.
            yield return new WaitForEndOfFrame();
            m_step = 2;
            yield return new WaitForSeconds(1f);
            talkUI.gameObject.SetActive(true);
            girl.Play("open_1");
            AudioManager.Instance.PlayMusic("Story/1", 1f, false, false, true);
            text.DOText("Hi, I’m Julie. After graduating from college, I will be working here, at Melissa’s coffee shop.", 6f, true, ScrambleMode.None);
            yield return new WaitForSeconds(6.1f);
            text.DOText(" ", 0, true, ScrambleMode.None);
            yield return new WaitForSeconds(0.1f);
            btnSkip.gameObject.SetActive(true);
            text.DOText("She's my sister and BFF!", 2.6f, true, ScrambleMode.None);
            m_skip = true;
        }
        else if (m_step == 2)
        {
            m_step = 3;
            AudioManager.Instance.StopMusicByPath("Story/1");
            girl.Play("open_2");
            text.DOText("I’ve always wanted to learn how to make coffee and bread.", 3.1f, true, ScrambleMode.None);
            m_skip = true;
            AudioManager.Instance.PlayMusic("Story/2", 1f, false, false, true);
        }
        else if (m_step == 3)
        {
            m_step = 4;
            AudioManager.Instance.StopMusicByPath("Story/2");
            girl.Play("open_3");
            text.DOText("Here it is, how exciting! I hope I learn a lot!", 3.8f, true, ScrambleMode.None);
            m_skip = true;
            AudioManager.Instance.PlayMusic("Story/3", 1f, false, false, true);
        }
        else
        {
            girl.Play("breathe1");
            AudioManager.Instance.StopMusicByPath("Story/3");
            talkUI.gameObject.SetActive(false);
            Skip();
        }
    }

    public void OnClickSkip()
    {
        // m_skip is cleared on each accepted click and set again by the next step, so repeat
        // clicks before it starts are ignored; the typing tween is killed and the text blanked so
        // the next line starts empty.
        if (m_skip)
        {
            AudioManager.Instance.PlaySoundEffect("UI/button_common");
            text.DOKill();
            text.DOText(" ", 0, true, ScrambleMode.None);
            m_skip = false;
            StopAllCoroutines();
            StartCoroutine(StartStory());
        }
    }

    void Skip()
    {
        // returnMap false keeps the loading overlay from trying an interstitial on this first map
        // entry.
        UnlockManager.returnMap = false;
        UnlockManager.loadingScenes = "MapPage";
        SceneManager.LoadScene("LoadingPage");
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }

    void OnDisable()
    {
    }
}
