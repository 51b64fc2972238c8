/*
 * Runs the title screen. Init loads the home sprites, hides and disables the play button, and
 * slides the store and rate-us buttons to y 177. ShowAnim brings in the character, the logo and
 * the music, then pops in the play button before enabling it. When a GlobalLoading instance
 * exists, ShowAnim waits for its onRemoved callback. Tapping play leads through GotoNext to
 * LoadingPage with StoryPage as the target, and Escape offers a quit confirmation.
 */
using Spine.Unity;
using DG.Tweening;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
 using Random = UnityEngine.Random;
using UnityEngine.SceneManagement;

public class HomePageManager : GamePageManager
{
    [Space]
    public Animator logoAnimator;
    public SkeletonAnimation man;
    public Image btnPlay;
    public SpriteRenderer bg;
    public SpriteRenderer bg2;
    public SpriteRenderer window;
    public SpriteRenderer boy;
    public SpriteRenderer girl;


    public RectTransform btnStore;
    public RectTransform btnRateus;

    public string privacyUrl;

    protected override void Init()
    {
        bg.sprite = loadedSprite["HUGS1006/home/bg1.png"];
        bg2.sprite = loadedSprite["HUGS1006/home/bg2.png"];
        window.sprite = loadedSprite["HUGS1006/home/window.png"];
        boy.sprite = loadedSprite["HUGS1006/home/boy.png"];
        girl.sprite = loadedSprite["HUGS1006/home/girl.png"];

        // At zero scale the button is invisible, and the disabled Button ignores taps until
        // ShowAnim has scaled it back up.
        btnPlay.transform.localScale = Vector3.zero;
        btnPlay.GetComponent<Button>().enabled = false;

        btnStore.DOAnchorPosY(177, 0.1f);
        btnRateus.DOAnchorPosY(177, 0.1f);
    }

    protected override void OnLoadingRemoved()
    {
        ModuleManager.Instance.EnterModule("comb1.0_home", false);

        AudioManager.Instance.bgMusicVolume = 0.5f;

        if (GlobalLoading.Instance)
        {
            // Assigning with = replaces any earlier onRemoved handler instead of adding to it.
            GlobalLoading.Instance.onRemoved = () =>
            {
                StartCoroutine(ShowAnim());

                PluginManager.Instance.showBannerSceneIdx = 0;
            };
        }
        else
        {
            StartCoroutine(ShowAnim());
        }

    }

    IEnumerator ShowAnim()
    {
        yield return new WaitForSeconds(1);

        yield return new WaitForEndOfFrame();

        // The Spine animation switches to "home" only once the 0.5 s slide to x 2.3 ends.
        man.transform.DOMoveX(2.3f, 0.5f).OnComplete(() =>
        {
            man.AnimationName = "home";
        });
        yield return new WaitForSeconds(2.0f);
        logoAnimator.gameObject.SetActive(true);
        AudioManager.Instance.PlayMusic("Home/home", fadeIn: true);

        // Waiting on the tween's completion keeps the button disabled until the 0.5 s pop-in ends.
        // After that the button pulses between scale 1 and 0.9 every 1.5 s without end.
        yield return btnPlay.transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack).WaitForCompletion();
        btnPlay.GetComponent<Button>().enabled = true;
        AudioManager.Instance.PlaySoundEffect("Home/Play button", loop: true); //Play button
        btnPlay.transform.DOScale(Vector3.one * 0.9f, 1.5f).SetLoops(-1, LoopType.Yoyo);

        yield return new WaitForSeconds(1.5f);
    }

    public void OnClickPlay()
    {
        AudioManager.Instance.PlaySoundEffect("UI/button_common2");
        // One tap is enough: the button takes no more while the next scene is on its way.
        btnPlay.GetComponent<Button>().enabled = false;

        btnPlay.GetComponentInChildren<Particle2DUGUI>().Play();
        StartCoroutine(GotoNext());
    }

    IEnumerator GotoNext()
    {
        // The one second delay gives the click sound and the particle burst time to play before
        // the scene is replaced.
        yield return new WaitForSeconds(1.0f);
        UnlockManager.loadingScenes = "StoryPage";
        SceneManager.LoadScene("LoadingPage");
    }

    public void OnClickReset()
    {
    }

    public void OnClickRateus()
    {
        BasePopUp.Show<RateUsPopUp>("RateUsPopUp");
    }

    public void OnClickPrivacy()
    {
        Application.OpenURL(privacyUrl);
    }

    void OnDisable()
    {

    }

    private void Update()
    {
        // Escape opens a quit prompt only while no Loading is current and no confirmation popup
        // exists, so repeated presses do not stack prompts. The game quits only on a true result.
        if (Loading.current == null)
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                if (ConfirmPopUpController.instance == null)
                {
                    var popup = ConfirmPopUpController.CreateAlert();
                    popup.Show(ConfirmPopUpController.PopupType.Quit_Game, (result) =>
                    {
                        if (result)
                        {
                            PluginManager.Instance.QuitGame();
                        }
                    });
                }
            }
        }
    }
}
