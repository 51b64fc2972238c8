/*
 * Drives the level map: it enables level buttons up to the saved unlock level, places a marker
 * icon on one of the waypoints under pos, and walks it waypoint by waypoint to a chosen level
 * before loading that level through the LoadingPage scene. MapPageManager calls Init when the page
 * sets up and ShowUI after the loading overlay is removed. ShowUI plays the pending unlock
 * animation that Init recorded in m_CurrentUnlockMap and m_HaveUnlockMap. runforward and gotoLevel
 * keep a BlockLayer up while the icon moves, and the sound toggle persists the audio pref.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.SceneManagement;

public class MapUIController : MonoBehaviour
{
    public Toggle btnSound;

    public RectTransform btnHome;
    public RectTransform btnMoregame;
    public RectTransform btnStore;
    public RectTransform container;
    public RectTransform icon;
    public RectTransform pos;
    public RectTransform aircraft;

    public Image[] lv;
	
    public SpriteRenderer bg;
	
    public DOTweenAnimation propeller;

    int m_CurrentUnlockMap;
    bool m_HaveUnlockMap;

    int m_CurrentIndex;
    /// <summary>
    /// Indexed by 0-based level: which of the icon's three children is shown at that level.
    /// </summary>
    int[] m_IconIndex = new int[] { 0, 0, 1, 0, 0, 2, 2 };
    /// <summary>
    /// Waypoint child of pos for each 0-based level; level 6 maps to waypoint 10, which triggers
    /// the plane sequence.
    /// </summary>
    int[] m_LevelToIndex = new int[] { 0, 4, 5, 6, 7, 9, 10 };
    /// <summary>
    /// Duration of the segment between waypoint i and i+1, used in both directions; the 10 entries
    /// cover the 11 waypoints 0 to 10.
    /// </summary>
    float[] m_time = new float[] { 0.41f, 0.94f, 0.84f, 0.46f, 1.1f, 0.67f, 1.07f, 0.76f, 1.27f, 0.52f };
    /// <summary>
    /// True until the first runforward finishes: that walk only moves the icon to the current level
    /// and starts it bobbing, while every later walk goes on to load the level.
    /// </summary>
    bool m_autoNext = true;

    void Awake()
    {
        // The toggle on means muted: it starts from the saved "audio" pref and reaches OnAudioChange.
        btnSound.isOn = PlayerPrefs.GetInt("audio", 1) == 0;
        btnSound.onValueChanged.AddListener(OnAudioChange);
    }

    public void UnlockLevels()
    {
        UnlockScence();
    }

    /// <summary>
    /// Enables all seven level buttons and clears m_HaveUnlockMap, so ShowUI then skips the unlock
    /// pulse.
    /// </summary>
    public void UnlockScence()
    {
        for (int i = 0; i < 7; i++)
        {
            lv[i].color = Color.white;
            lv[i].GetComponent<Button>().enabled = true;
        }
        m_HaveUnlockMap = false;
    }

    public void Init()
    {
        bg.sprite = BasePageManager.loadedSprite["HUGS1006/map/map.jpg"];

        int unlockLevel = UnlockManager.instance.GetUnlockMapLevel();
        // With only the first level unlocked, the flag is set here so the branch below treats
        // level 1 as a fresh unlock and ShowUI animates it. Otherwise levels below unlockLevel are
        // enabled now; e.g. unlockLevel 3 enables lv[0] and lv[1], and lv[2] is enabled below
        // unless an UnlockedMap entry defers it to ShowUI.
        if (unlockLevel == 1)
        {
            BasePageManager.sharedData["UnlockedMap"] = 1;
        }
        else
        {
            for (int i = 0; i < unlockLevel - 1; i++)
            {
                lv[i].color = Color.white;
                lv[i].GetComponent<Button>().enabled = true;
            }
        }

        if (BasePageManager.sharedData.ContainsKey("UnlockedMap"))
        {
            m_CurrentUnlockMap = (int)BasePageManager.sharedData["UnlockedMap"];
            // The entry is removed so the unlock animation plays only once per recorded unlock.
            BasePageManager.sharedData.Remove("UnlockedMap");
            m_HaveUnlockMap = true;
        }
        else
        {
            lv[unlockLevel - 1].color = Color.white;
            lv[unlockLevel - 1].GetComponent<Button>().enabled = true;
        }

        // The icon is placed at the waypoint of the saved position without animation.
        m_CurrentIndex = m_LevelToIndex[UnlockManager.currentPos];
        icon.localPosition = pos.GetChild(m_CurrentIndex).localPosition;
        for (int j = 0; j < 3; j++)
        {
            if (m_IconIndex[UnlockManager.currentPos] == j)
            {
                icon.GetChild(j).gameObject.SetActive(true);
            }
            else
            {
                icon.GetChild(j).gameObject.SetActive(false);
            }
        }
		
		if(UnlockManager.instance.GetUnlockFullVersion()||UnlockManager.instance.GetUnlockAllLevel())
		{
			UnlockScence();
		}
        // The first child of the current level's button is shown; with currentLv above 1 the icon
        // walks from the saved position to that level, e.g. currentLv 3 walks to level index 2,
        // waypoint 5.
        lv[UnlockManager.currentLv - 1].transform.GetChild(0).gameObject.SetActive(true);
        if (UnlockManager.currentLv > 1)
        {
            StartCoroutine(runforward(UnlockManager.currentLv - 1));
        }
        else
        {
            m_autoNext = false;
        }
    }

    /// <summary>
    /// Buttons slide in staggered at 0, 0.1, 0.2 and 0.4 s with a swing sound for each group; after
    /// a second any pending unlock is enabled, pulsed to 1.1 scale and back, and marked with the
    /// particle.
    /// </summary>
    public IEnumerator ShowUI()
    {
        yield return new WaitForSeconds(0.1f);
		btnHome.DOAnchorPosY(-60, 0.2f).SetEase(Ease.OutBack);
		AudioManager.Instance.PlaySoundEffect("UI/RopeSwing");
        btnMoregame.DOAnchorPosY(-60, 0.2f).SetEase(Ease.OutBack).SetDelay(0.1f);
        (btnSound.transform as RectTransform).DOAnchorPosY(-50, 0.2f).SetEase(Ease.OutBack).SetDelay(0.2f);
		AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1 , 0.2f);
        btnStore.DOAnchorPosX(80, 0.3f).SetEase(Ease.OutBack).SetDelay(0.4f);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1, 0.4f);
		
        yield return new WaitForSeconds(1);
        if (m_HaveUnlockMap)
        {
            lv[m_CurrentUnlockMap - 1].color = Color.white;
            lv[m_CurrentUnlockMap - 1].GetComponent<Button>().enabled = true;
            lv[m_CurrentUnlockMap - 1].transform.DOScale(1.1f, 0.5f).SetLoops(2, LoopType.Yoyo);
            yield return new WaitForSeconds(1);
            MapPageManager.Instance.togetherParticle.transform.position = lv[m_CurrentUnlockMap - 1].transform.position;
            MapPageManager.Instance.togetherParticle.Play();
			AudioManager.Instance.PlaySoundEffect("UI/shiny");
        }
    }

    void OnAudioChange(bool muted)
    {
		AudioManager.Instance.PlaySoundEffect("UI/button_common");
        // Setting the toggle to the value it already has does not raise onValueChanged again; the
        // pref is saved as 0 for muted or 1 for on and applied to the listener immediately.
        btnSound.isOn = muted;
        PlayerPrefs.SetInt("audio", muted ? 0 : 1);
        AudioListener.volume = muted ? 0 : 1;
        PlayerPrefs.Save();
    }

    public void OnClickLevel(int level)
    {
        AudioManager.Instance.PlaySoundEffect("Map/selectlevel");
        StartCoroutine(runforward(level));
    }

    /// <summary>
    /// level is 0-based; input is blocked, and the icon's running tweens, such as the bobbing loop,
    /// are killed and it is snapped back to its current waypoint before moving.
    /// </summary>
    public IEnumerator runforward(int level)
    {
        BlockLayer.Show("HUGS1006/BlockLayer2");
        icon.DOKill();
        icon.localPosition = pos.GetChild(m_CurrentIndex).localPosition;
        for (int j = 0; j < 3; j++)
        {
            if (m_IconIndex[level] == j)
            {
                icon.GetChild(j).gameObject.SetActive(true);
            }
            else
            {
                icon.GetChild(j).gameObject.SetActive(false);
            }
        }
        int toIndex = m_LevelToIndex[level];
        yield return new WaitForSeconds(0.01f);
        // Walks one waypoint at a time, waiting out each segment; e.g. from waypoint 4 to 6 it
        // takes m_time[4] 1.1 s then m_time[5] 0.67 s, and walking back uses the same entries.
        if (m_CurrentIndex < toIndex)
        {
            while (m_CurrentIndex < toIndex)
            {
                m_CurrentIndex++;
                icon.DOLocalMove(pos.GetChild(m_CurrentIndex).localPosition, m_time[m_CurrentIndex - 1]).SetEase(Ease.Linear);
                yield return new WaitForSeconds(m_time[m_CurrentIndex - 1]);
            }
        }
        else if (m_CurrentIndex > toIndex)
        {
            while (m_CurrentIndex > toIndex)
            {
                m_CurrentIndex--;
                icon.DOLocalMove(pos.GetChild(m_CurrentIndex).localPosition, m_time[m_CurrentIndex]).SetEase(Ease.Linear);
                yield return new WaitForSeconds(m_time[m_CurrentIndex]);
            }
        }
        UnlockManager.currentPos = level;
        if (m_autoNext)
        {
            icon.DOLocalMoveY(icon.localPosition.y + 30f, 0.5f).SetEase(Ease.OutCubic).SetLoops(-1, LoopType.Yoyo);
            BlockLayer.Remove(0);
            m_autoNext = false;
        }
        else
        {
            // Waypoint 10, the last level, first plays the plane sequence: the propeller runs
            // while the aircraft flies and shrinks and the container pans over 2 s.
            if (toIndex == 10)
            {
                icon.GetChild(2).gameObject.SetActive(false);
                propeller.DOPlay();
				AudioManager.Instance.PlaySoundEffect("Tool/plane");
                yield return new WaitForSeconds(1);
                aircraft.DOLocalMove(new Vector3(490, 618), 2f);
                aircraft.DOScale(Vector3.one * 0.3f, 2f);
                container.DOLocalMove(new Vector3(-360, -317), 2f);
                yield return new WaitForSeconds(2.2f);
                propeller.DOPause();
            }
            // gotoLevel takes the 1-based level, hence level + 1.
            StartCoroutine(gotoLevel(level + 1));
        }
    }

    public IEnumerator gotoLevel(int level)
    {
        // After the particle plays on the level's button, the block is lifted, the 1-based level
        // is saved and LoadingPage is opened, whose manager reads loadingScenes such as "level3".
        yield return new WaitForSeconds(1);
        MapPageManager.Instance.togetherParticle.transform.position = lv[level - 1].transform.position;
        MapPageManager.Instance.togetherParticle.Play();
        yield return new WaitForSeconds(1);
        BlockLayer.Remove(0);
        UnlockManager.currentLv = level;
        UnlockManager.instance.SaveCurrentlv();
        UnlockManager.loadingScenes = "level" + level;
        SceneManager.LoadScene("LoadingPage");
    }
}
