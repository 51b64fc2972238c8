/*
 * Plays the closing cutscene: Init sets the end-scene sprites from loadedSprite and starts the
 * girl's idle animation. OnLoadingRemoved enters a module and runs StartStory, a timed coroutine
 * that moves the background and the characters, swaps car1 for car2 and fades to black. Two
 * captions are then typed one after the other. When the second finishes, the typing sound stops
 * and LoadingPage loads with MapPage as the target scene.
 */
using System;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.SceneManagement;

public class EndPageManager : GamePageManager
{
    [Space]
    public SpriteRenderer bg;
    [Space]
    public SpriteRenderer car1;
    [Space]
    public SpriteRenderer car2;
    [Space]
    public SpriteRenderer line;
    [Space]
    public SpriteRenderer road;
    [Space]
    public SpriteRenderer innerbg;
    [Space]
    public SpriteRenderer window;

    public Image blackLayer;
    public Text text1;
    public Text text2;

    public Animator girl;
    public Animator man;
    protected override void Init()
    {
        bg.sprite = loadedSprite["HUGS1006/end/bg.png"];
        car1.sprite = loadedSprite["HUGS1006/end/car1.png"];
        car2.sprite = loadedSprite["HUGS1006/end/car2.png"];
        line.sprite = loadedSprite["HUGS1006/end/line.png"];
        road.sprite = loadedSprite["HUGS1006/end/road.png"];
        innerbg.sprite = loadedSprite["HUGS1006/end/innerbg.png"];
        window.sprite = loadedSprite["HUGS1006/end/window.png"];

        girl.Play("breathe1");
    }

    protected override void OnLoadingRemoved()
    {
        ModuleManager.Instance.EnterModule("comb1.0_nextapp", false);
        StartCoroutine(StartStory());
    }

    IEnumerator StartStory()
    {
        AudioManager.Instance.PlayMusic("End/stop");

        // Counted from the start of the coroutine, the steps below fall at 2 s (characters act), 3
        // s (girl tilts to -25 degrees over 1 s), 5 s (car swap and music change), 8.5 s (car2
        // drives off over 2 s), 10.5 s (fade to black) and 12 s (captions).
        yield return new WaitForEndOfFrame();
        bg.transform.DOLocalMove(new Vector3(-450, 91, 0), 2);

        yield return new WaitForSeconds(2.0f);
        man.Play("end");
        girl.Play("ending");
        man.transform.DOMove(man.transform.position + new Vector3(-1.14f, 0.27f, 0), 2);

        yield return new WaitForSeconds(1.0f);
        girl.transform.DORotate(new Vector3(0, 0, -25), 1);

        yield return new WaitForSeconds(2.0f);
        AudioManager.Instance.StopMusicByPath("End/stop");
        // car2 replaces car1 in the same step, so only one car is ever visible.
        car1.gameObject.SetActive(false);
        car2.gameObject.SetActive(true);

        AudioManager.Instance.PlayMusic("End/start");

        yield return new WaitForSeconds(3.5f);
        car2.transform.DOLocalMove(new Vector3(635, -892, 0), 2);

        yield return new WaitForSeconds(2.0f);
        blackLayer.DOFade(1f, 1f);
        AudioManager.Instance.StopMusicByPath("End/start");

        yield return new WaitForSeconds(1.5f);
        AudioManager.Instance.PlayMusic("End/end");
        AudioManager.Instance.PlayMusic("UI/Type", loop:true);

        // The second caption starts only from the first one's OnComplete, and the scene change
        // only from the second's, so the load comes about 7.9 s after typing begins (5 s plus 2.9
        // s).
        text1.DOText("Who’s that boy holding Julie in his arms? Why is he smirking at Robben?", 5, true)
          .OnComplete(() =>
        {
            text2.DOText("Stay tuned for our next episode!", 2.9f, true)
            .OnComplete(() =>
           {
               AudioManager.Instance.StopMusicByPath("UI/Type");
               UnlockManager.returnMap = false;
               UnlockManager.loadingScenes = "MapPage";
               SceneManager.LoadScene("LoadingPage");
           });
        });
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }

    void OnDisable()
    {
    }

}
