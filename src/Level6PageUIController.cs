/*
 * Runs the phone mini-game shown between story steps. PhoneRing starts the ringing visuals and
 * enables the phone button. OnGameStart starts GameProcess, a repeating loop that opens a
 * two-second window in which a tap counts. OnClickPhone either answers into PhonePopUp or starts
 * GameFail, which restarts the loop afterwards. currentCoroutine holds whichever of the loop or
 * the fail sequence is running so that a tap can stop it. ChangeModel swaps between the story
 * characters and the dinner scene by scaling, and GoNext unlocks the next level and leaves the
 * scene.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;

public class Level6PageUIController : MonoBehaviour
{
    public RectTransform btnMap;
    public RectTransform btnNext;
    public RectTransform btnMoregame;
    public RectTransform btnPhoto;
    public RectTransform phone1;
    public RectTransform phone2;
    public RectTransform ring;
    public RectTransform watch;
    public RectTransform nowatch;
    public Button btnPhone;
    public Animator dinner;

    public PhonePopUp phonePop;
    public Coroutine currentCoroutine;

    public RectTransform handTip;

    /// <summary>
    /// The first phone tap only opens the guide popup; taps count from the second one on.
    /// </summary>
    bool m_isHelp;
    /// <summary>
    /// True only during the second half of each GameProcess cycle.
    /// </summary>
    bool m_canPhone;

    void Awake()
    {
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

    public IEnumerator ShowUI()
    {
        yield return new WaitForSeconds(0.25f);

        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing");

        // Each button slides to its resting Y with an overshoot, and the delays stagger them by
        // 0.1 to 0.2 seconds.
        btnMap.DOAnchorPosY(-60, 0.2f).SetEase(Ease.OutBack).SetDelay(0.1f);
        btnMoregame.DOAnchorPosY(-160, 0.2f).SetEase(Ease.OutBack).SetDelay(0.2f);
        btnPhoto.DOAnchorPosY(-160, 0.2f).SetEase(Ease.OutBack).SetDelay(0.1f);

        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1f, 0.2f, true);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1f, 0.5f, true);
    }

    public void HowToPlay()
    {
        BasePopUp.Show<GuidePopUp>("GuidePopUp");
    }

    public IEnumerator PhoneRing()
    {
        yield return new WaitForSeconds(0.5f);
        
        AudioManager.Instance.PlayMusic("Tool/phone ring", 1f, true, false);

        phone1.gameObject.SetActive(false);
        phone2.gameObject.SetActive(true);
        // Rocks between the phone's starting angle and 5 degrees indefinitely, until OnClickPhone
        // kills the tween and resets the rotation.
        phone2.transform.DORotate(new Vector3(0, 0, 5), 0.5f).SetLoops(-1,LoopType.Yoyo);

        ring.gameObject.SetActive(true);
        // Pulses the ring to 110% and snaps it back every second, looping until OnClickPhone kills
        // it.
        ring.DOScale(Vector3.one * 1.1f, 1f).SetLoops(-1);
        btnPhone.enabled = true;
    }

    public void OnClickPhone()
    {
        if (!m_isHelp)
        {
            HowToPlay();
            m_isHelp = true;
            return;
        }

        // Stops the timing loop, or a running fail, on every counted tap; on a failed tap GameFail
        // restarts the loop.
        StopCoroutine(currentCoroutine);

        if (!m_canPhone)
        {
            currentCoroutine = StartCoroutine(GameFail());
            return;
        }

        AudioManager.Instance.StopMusicByPath("Tool/phone ring");

        if (phonePop)
        {
            phonePop.ZoomIn();
        }
        else
        {
            // The popup is created on the first answered call and reused afterwards, when ZoomIn
            // shows its next group of messages.
            phonePop = BasePopUp.Show<PhonePopUp>("PhonePopUp");
        }

        nowatch.gameObject.SetActive(false);

        // Disabled until the next PhoneRing so the call cannot be answered twice.
        btnPhone.enabled = false;

        phone1.gameObject.SetActive(true);
        phone2.DOKill();
        phone2.localRotation = Quaternion.Euler(Vector3.zero);
        ring.DOKill();
        ring.localScale = Vector3.one;

        phone2.gameObject.SetActive(false);
        ring.gameObject.SetActive(false);

        dinner.Play("1");
    }

    /// <summary>
    /// Hides a scene by shrinking it to 10% instead of deactivating it: true shows the dinner at
    /// 1.2 with the characters at 0.1, and false restores the characters at 1.1 and 1.05.
    /// </summary>
    public void ChangeModel(bool showDinner)
    {
        if(showDinner)
        {
            Level6PageManager.Instance.storyController.man.transform.localScale = Vector3.one * 0.1f;
            Level6PageManager.Instance.storyController.girl.transform.localScale = Vector3.one * 0.1f;
            dinner.transform.localScale = Vector3.one * 1.2f;
        }
        else
        {
            Level6PageManager.Instance.storyController.man.transform.localScale = Vector3.one * 1.1f;
            Level6PageManager.Instance.storyController.girl.transform.localScale = Vector3.one * 1.05f;
            dinner.transform.localScale = Vector3.one * 0.1f;
        }
    }

    public void OnGameStart()
    {
        currentCoroutine = StartCoroutine(GameProcess());
    }
        
    /// <summary>
    /// Each 4-second cycle spends 2 seconds with the watch particles playing and taps failing, then
    /// 2 seconds with them stopped, nowatch shown and taps answering. The loop ends only when
    /// OnClickPhone stops it.
    /// </summary>
    public IEnumerator GameProcess()
    {
        while(true)
        {
            dinner.Play("3");
            watch.GetComponent<Particle2DUGUI>().Play();
            nowatch.gameObject.SetActive(false);
            m_canPhone = false;
            yield return new WaitForSeconds(2);
            dinner.Play("2");
            watch.GetComponent<Particle2DUGUI>().Stop(false);
            nowatch.gameObject.SetActive(true);
            m_canPhone = true;
            yield return new WaitForSeconds(2);
        }
    }

    public IEnumerator GameFail()
    {
        dinner.Play("4");
        watch.GetComponent<Particle2DUGUI>().Stop(false);

        AudioManager.Instance.PlaySoundEffect("UI/Error");
        yield return new WaitForSeconds(0.3f);
        AudioManager.Instance.PlaySoundEffect("UI/Error");
        yield return new WaitForSeconds(0.3f);
        AudioManager.Instance.PlaySoundEffect("UI/Error");

        // The three error sounds and this pause make a 2-second penalty (0.3 + 0.3 + 1.4) before
        // the timing loop restarts from its failing half.
        yield return new WaitForSeconds(1.4f);

        // Stores the new loop in currentCoroutine so the next tap can stop it.
        OnGameStart();
    }

    public void OnClickNext()
    {
        btnNext.gameObject.SetActive(false);
        // Started on the story controller rather than here, so that its skip handling can cancel
        // it.
        Level6PageManager.Instance.storyController.StartCoroutine(Level6PageManager.Instance.storyController.ShowAnim());
    }

    public IEnumerator GoNext()
    {
        AudioManager.Instance.PlaySoundEffect("UI/MagicWand");
        Level6PageManager.Instance.levelfinishParticle.Play();
        yield return new WaitForSeconds(2);

        // Raises the unlocked map level to 7 but never lowers a higher one.
        if (UnlockManager.instance.GetUnlockMapLevel() < 7)
        {
            BasePageManager.sharedData["UnlockedMap"] = 7;
            UnlockManager.instance.SetMapLevel(7);
        }

        int nextLv = 7;
        UnlockManager.currentLv = nextLv;
        UnlockManager.instance.SaveCurrentlv();
        // MapPage is recorded in loadingScenes before the loading scene opens.
        UnlockManager.loadingScenes = "MapPage";
        SceneManager.LoadScene("LoadingPage");
    }
}
