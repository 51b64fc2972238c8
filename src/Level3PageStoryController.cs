/*
 * Plays the Level 3 intro as a two-stage machine driven by m_step. The first ShowAnim call shows
 * the talk bubble and typed line and sets m_step to 2. OnClickSkip then re-enters ShowAnim, which
 * hides the intro, sets m_step to 9 and calls Level3PageManager.OnStart. Any later call runs
 * uiController.GoNext.
 */
using UnityEngine;
using System.Collections;
using SWS;
using DG.Tweening;
using UnityEngine.UI;

public class Level3PageStoryController : BaseView
{
    public Transform btnSkip;
    public Transform slots;
    public RectTransform talkUI;
    public Text text;
    public Animator man;
    public Material mat;

    /// <summary>
    /// Set only once the first stage is fully shown, so skipping during its 1 s wait does nothing.
    /// </summary>
    private bool m_skip;
    private int m_step = 1;
    private Vector3 m_initPos;

    void Awake()
    {

    }

    protected override void PreLoadComplete()
    {
        base.PreLoadComplete();
    }

    public IEnumerator ShowAnim()
    {
        // 播放开场动画
        if (m_step == 1)
        {
            yield return new WaitForEndOfFrame();

            // Advanced before the waits, so a re-entry after this point goes to the second stage.
            m_step = 2;
            yield return new WaitForSeconds(1f);
            talkUI.gameObject.SetActive(true);
            man.Play("M3-01");
            text.DOText("Please, I need a new shirt with my pants.", 2.6f);
            m_skip = true;
            AudioManager.Instance.PlayMusic("Level3/1", 1f, false);
        }
        else if (m_step == 2)
        {
            m_step = 9;
            man.gameObject.SetActive(false);
            talkUI.gameObject.SetActive(false);
            AudioManager.Instance.StopMusicByPath("Level3/1");
            Level3PageManager.Instance.OnStart();
        }
        else
        {
            Level3PageManager.Instance.uiController.StartCoroutine(Level3PageManager.Instance.uiController.GoNext());
        }
    }

    public void OnClickSkip()
    {
        if (m_skip)
        {
            AudioManager.Instance.PlaySoundEffect("UI/button_common");
            // Stops the typing tween, then clears the text to a single space at once.
            text.DOKill();
            text.DOText(" ", 0);
            m_skip = false;
            // Stops the running ShowAnim before restarting it, so two stages never overlap.
            StopAllCoroutines();
            StartCoroutine(ShowAnim());
        }
    }

    void OnDisable()
    {
    }
}
