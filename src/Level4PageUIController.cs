/*
 * Brings in the level-four HUD and leaves the level. ShowUI, started as a coroutine by
 * Level4PageManager.OnStart, drops the tool bar in, slides its tools back one by one and then
 * lowers the top buttons. OnClickNext hides the bar, and GoNext plays the finish particle and
 * sends the game to the map through the loading page. ToolProcessStart and ToolProcessEnd show and
 * hide the progress bar, which Update refills every frame from the rate field of the running tool.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Drives the level-four tool bar, top buttons, progress bar and the move back to the map.
/// </summary>
public class Level4PageUIController : MonoBehaviour
{
    public RectTransform btnMap;
    public RectTransform btnNext;
    public RectTransform btnMoregame;
    public RectTransform btnPhoto;
    public RectTransform firstBar;
    public Scrollbar process;

    /// <summary>
    /// Filled by the steam wand pop-up (tool 1) and the milk foam pop-up (tool 2).
    /// </summary>
    public float steamWandCompleteRate = 0;
    public float milkFoamCompleteRate = 0;

    bool m_isProcess = false;
    int m_toolIndex = 0;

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
        // Taken down by BlockLayer.Remove(0) once the last tool has slid in, so it spans the whole
        // entrance of the bar.
        BlockLayer.Show("HUGS1006/BlockLayer2");

        firstBar.gameObject.SetActive(true);
        // Children 1 to 7 start 200 left and slide back in after the bar arrives.
        for (int i = 1; i < firstBar.childCount && i < 8; i++)
        {
            RectTransform child = firstBar.GetChild(i) as RectTransform;
            Vector2 pos = child.anchoredPosition;
            pos.x -= 200;
            child.anchoredPosition = pos;
        }

        yield return new WaitForSeconds(0.4f);

        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing");
        // OutBack overshoots past 85 before it settles; the coroutine goes on only when the tween
        // completes or is killed.
        yield return firstBar.DOAnchorPosX(85, 0.4f).SetEase(Ease.OutBack).WaitForCompletion();

        yield return new WaitForSeconds(0.05f);

        for (int i = 1; i < firstBar.childCount && i < 8; i++)
        {
            RectTransform child = firstBar.GetChild(i) as RectTransform;
            // Starts from the shifted x, so a child placed at 40 was moved to -160 above and comes
            // back to 40 here in 0.25 s; with seven children the 0.1 s steps add up to 0.7 s.
            child.DOAnchorPosX(child.anchoredPosition.x + 200, 0.25f).SetEase(Ease.OutBack);
            yield return new WaitForSeconds(0.1f);
            AudioManager.Instance.PlaySoundEffect("UI/button_common");
        }

        BlockLayer.Remove(0);

        yield return new WaitForSeconds(0.25f);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing");
        // These tweens and the delayed sounds run on after the coroutine has ended; map and photo
        // start after 0.1 s, more-games after 0.2 s.
        btnMap.DOAnchorPosY(-60, 0.2f).SetEase(Ease.OutBack).SetDelay(0.1f);
        btnMoregame.DOAnchorPosY(-160, 0.2f).SetEase(Ease.OutBack).SetDelay(0.2f);
        btnPhoto.DOAnchorPosY(-160, 0.2f).SetEase(Ease.OutBack).SetDelay(0.1f);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1f, 0.2f);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1f, 0.5f);
    }

    public void HideAllBar()
    {
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing");
        firstBar.DOAnchorPosX(-150, 0.4f).SetEase(Ease.InBack);
    }

    public void OnClickNext()
    {
        // Hidden first so the button cannot start GoNext a second time.
        btnNext.gameObject.SetActive(false);
        HideAllBar();
        StartCoroutine(GoNext());
    }

    public IEnumerator GoNext()
    {
        AudioManager.Instance.PlaySoundEffect("UI/MagicWand");
        Level4PageManager.Instance.levelfinishParticle.Play();
        yield return new WaitForSeconds(2.0f);

        int nextLv = 5;
        // Only the current level is saved here; the highest open map level is written by
        // Level4PageManager.CheckLevelComplete.
        UnlockManager.currentLv = nextLv;
        UnlockManager.instance.SaveCurrentlv();
        // Set before LoadScene because the loading page reads it to pick the scene that follows.
        UnlockManager.loadingScenes = "MapPage";
        SceneManager.LoadScene("LoadingPage");
    }

    public void ToolProcessStart(int toolIndex)
    {
        // Only indices 1 and 2 have rate fields; any other index shows the bar, but Update leaves
        // its size as it was.
        m_isProcess = true;
        m_toolIndex = toolIndex;
        process.gameObject.SetActive(true);
    }

    public void ToolProcessEnd()
    {
        // The rate fields are not reset, so the next start shows the old value until the pop-up
        // writes a new one.
        m_isProcess = false;
        process.gameObject.SetActive(false);
    }

    void Update()
    {
        if (m_isProcess)
        {
            if (m_toolIndex == 1)
            {
                // Unity clamps Scrollbar.size to 0..1, so a rate outside that range shows as an
                // empty or a full bar.
                process.size = steamWandCompleteRate;
            }
            else if (m_toolIndex == 2)
            {
                process.size = milkFoamCompleteRate;
            }
        }
    }
}
