using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Base of every page manager. Init runs once the page's sprites are preloaded; OnLoadingRemoved once
/// the loading overlay (Loading3 or Loading2) is gone, or at once when there is none. The unlock
/// events sent through Messenger reach OnUnlockContents and OnUnlockLevels.
/// </summary>
public class GamePageManager : BasePageManager
{
    [Space]
    public bool STEP_1;
    public bool STEP_2;
    public bool STEP_3;
    public bool STEP_4;
    public bool STEP_5;
    public bool STEP_6;

    [Space]
    public ParticleSystem quanpingParticle;
    public ParticleSystem quanpingsmallParticle;
    public ParticleSystem togetherParticle;
    public ParticleSystem levelfinishParticle;

    /// <summary>
    /// The level that waits behind the level store of ShowSceneLock.
    /// </summary>
    private Action m_lockedScene;

    protected override void PreLoadComplete()
    {
        base.PreLoadComplete();
        Messenger.AddListener("event_unlock_content", OnUnlockContents);
        Messenger.AddListener("event_unlock_level", OnUnlockLevelEvent);
        Init();
        if (Loading3.Instance)
        {
            Loading3.Instance.OnRemoved += OnLoadingRemoved;
        }
        else if (Loading2.Instance)
        {
            Loading2.Instance.OnRemoved += OnLoadingRemoved;
        }
        else
        {
            OnLoadingRemoved();
        }
    }

    protected virtual void Init()
    {
    }

    protected virtual void OnLoadingRemoved()
    {
    }

    protected virtual void OnUnlockContents()
    {
    }

    protected virtual void OnUnlockLevels()
    {
    }

    private void OnUnlockLevelEvent()
    {
        OnUnlockLevels();
        OpenLockedScene();
    }

    /// <summary>
    /// The gate in front of a level: without the full version or all levels, the level store opens,
    /// and a reward video or a purchase of levels opens the level; otherwise it opens at once.
    /// </summary>
    protected void ShowSceneLock(string scene, Action onOpen)
    {
        if (UnlockManager.instance.GetUnlockFullVersion() || UnlockManager.instance.GetUnlockAllLevel())
        {
            onOpen();
            return;
        }
        m_lockedScene = onOpen;
        IapPopUp store = BasePopUp.Show<IapPopUp>("IapPopUp_Level");
        store.SetVideoUnlockCallback(scene, OpenLockedScene);
        store.onCloseEvent.AddListener(OnSceneLockClosed);
    }

    /// <summary>
    /// A store in front of the gate has closed. A frame later, once its other close listeners have
    /// run (the video opens the level, Store opens the full store), a level still locked waits on
    /// the full store, or goes back to the map.
    /// </summary>
    private void OnSceneLockClosed()
    {
        StartCoroutine(CheckSceneLock());
    }

    private IEnumerator CheckSceneLock()
    {
        yield return null;
        if (m_lockedScene == null)
        {
            yield break;
        }
        if (IapPopUp.Instance)
        {
            IapPopUp.Instance.onCloseEvent.AddListener(OnSceneLockClosed);
        }
        else
        {
            OnClickMap();
        }
    }

    public void OnClickStore()
    {
        BasePopUp.Show<IapPopUp>("IapPopUp");
    }

    public void OnClickHome()
    {
        UnlockManager.loadingScenes = "HomePage";
        SceneManager.LoadScene("LoadingPage");
    }

    public void OnClickMap()
    {
        UnlockManager.loadingScenes = "MapPage";
        SceneManager.LoadScene("LoadingPage");
    }

    private void OpenLockedScene()
    {
        Action open = m_lockedScene;
        m_lockedScene = null;
        if (open != null)
        {
            open();
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        Messenger.RemoveListener("event_unlock_content", OnUnlockContents);
        Messenger.RemoveListener("event_unlock_level", OnUnlockLevelEvent);
    }
}
