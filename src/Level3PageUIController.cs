/*
 * Drives the level's bar and buttons with DOTween. ShowUI is a coroutine that slides the first bar
 * in, then its items one by one, then drops the map, more-games and photo buttons. ShowFirstBar,
 * HideFirstBar and HideAllBar move the same bar to fixed X positions. OnClickNext hides the next
 * button and starts the story controller's ShowAnim through Level3PageManager. GoNext plays the
 * finish effects, saves level 4 as current and loads the loading scene with the map page as its
 * target.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using DG.Tweening;

public class Level3PageUIController : MonoBehaviour
{
    public RectTransform btnMap;
    public RectTransform btnNext;
    public RectTransform btnMoregame;
    public RectTransform btnPhoto;
    public RectTransform firstBar;
    public RectTransform handTip;

    private Sequence m_HandTipQue;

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
        BlockLayer.Show("HUGS1006/BlockLayer2");
        firstBar.gameObject.SetActive(true);
        // Children at index 1 through 7 start 200 units left of their resting place; child 0 is
        // never moved. The loop at 51 moves the same children back by 200, so both loops must keep
        // the same bounds or items end up offset.
        for (int i = 1; i < firstBar.childCount && i < 8; i++)
        {
            RectTransform item = firstBar.GetChild(i) as RectTransform;
            Vector2 p = item.anchoredPosition;
            p.x -= 200;
            item.anchoredPosition = p;
        }
        yield return new WaitForSeconds(.4f);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing");
        // Yielding WaitForCompletion makes the items wait until the bar has reached x 85.
        yield return firstBar.DOAnchorPosX(85, .4f).SetEase(Ease.OutBack).WaitForCompletion();
        yield return new WaitForSeconds(.05f);
        for (int i = 1; i < firstBar.childCount && i < 8; i++)
        {
            RectTransform item = firstBar.GetChild(i) as RectTransform;
            item.DOAnchorPosX(item.anchoredPosition.x + 200, .25f).SetEase(Ease.OutBack);
            yield return new WaitForSeconds(.1f);
            AudioManager.Instance.PlaySoundEffect("UI/button_common");
        }
        // Each item waits only 0.1 s against a 0.25 s tween, so input is unblocked while the last
        // item is still moving.
        BlockLayer.Remove();

        yield return new WaitForSeconds(.25f);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing");
        btnMap.DOAnchorPosY(-60, .2f).SetEase(Ease.OutBack).SetDelay(.1f);
        btnMoregame.DOAnchorPosY(-160, .2f).SetEase(Ease.OutBack).SetDelay(.2f);
        btnPhoto.DOAnchorPosY(-160, .2f).SetEase(Ease.OutBack).SetDelay(.1f);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1, .2f);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1, .5f);
    }
    public void ShowFirstBar()
    {
        // A hide still running is stopped, and a bar it deactivated is shown again.
        firstBar.DOKill();
        firstBar.gameObject.SetActive(true);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing");
        firstBar.DOAnchorPosX(85, .4f).SetEase(Ease.InBack);
    }
    public void HideFirstBar()
    {

        // Killing any running tween on the bar first means a ShowFirstBar still in progress cannot
        // fight this hide. It also means this OnComplete deactivation is skipped if ShowFirstBar
        // runs before the hide ends.
        firstBar.DOKill();
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing");
        firstBar.DOAnchorPosX(-90, .4f).SetEase(Ease.InBack).OnComplete(() =>
        {
            firstBar.gameObject.SetActive(false);
        });
    }

    public void HideAllBar()
    {
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing");
        // This neither kills earlier tweens nor deactivates the bar, and it moves further off
        // screen (-150) than HideFirstBar (-90).
        firstBar.DOAnchorPosX(-150, .4f).SetEase(Ease.InBack);
    }



    public void OnClickNext()
    {
        btnNext.gameObject.SetActive(false);
        Level3PageManager.Instance.storyController.StartCoroutine(Level3PageManager.Instance.storyController.ShowAnim());
    }

    public IEnumerator GoNext()
    {
        AudioManager.Instance.PlaySoundEffect("UI/MagicWand");
        Level3PageManager.Instance.levelfinishParticle.Play();
        yield return new WaitForSeconds(2f);
        int nextLv = 4;
        // The level must be stored and saved before the scene load, because LoadScene leaves this
        // page.
        UnlockManager.currentLv = nextLv;
        UnlockManager.instance.SaveCurrentlv();
        UnlockManager.loadingScenes = "MapPage";
        UnityEngine.SceneManagement.SceneManager.LoadScene("LoadingPage");
    }


}
