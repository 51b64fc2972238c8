using UnityEngine;
using UnityEngine.Events;
using DG.Tweening;

/// <summary>
/// Base of the pop-ups: once its sprites are preloaded, OnStart runs and the container scales in;
/// OnShow runs when it is in. Close scales it out, then raises onCloseEvent and destroys the pop-up.
/// </summary>
public class BasePopUp : BaseView
{
    public RectTransform container;
    /// <summary>
    /// Where the pop-up opens from; null opens it in place.
    /// </summary>
    public Transform scaleCenter;
    public UnityEvent onCloseEvent = new UnityEvent();

    private bool m_closing;

    /// <summary>
    /// Instantiates the prefab "HUGS1006/name" under the canvas's Middle_Anchor.
    /// </summary>
    public static T Show<T>(string name) where T : BasePopUp
    {
        Transform pop = Instantiate(Resources.Load<Transform>("HUGS1006/" + name));
        pop.SetParent(GameObject.FindGameObjectWithTag("Canvas").transform.Find("Middle_Anchor"));
        pop.localScale = Vector3.one;
        pop.localPosition = Vector3.zero;
        return pop.GetComponent<T>();
    }

    protected override void PreLoadComplete()
    {
        base.PreLoadComplete();
        OnStart();
        AudioManager.Instance.PlaySoundEffect("UI/pop_up_open");
        if (scaleCenter)
        {
            Vector3 home = container.localPosition;
            container.position = scaleCenter.position;
            container.DOLocalMove(home, 0.3f);
        }
        container.localScale = Vector3.zero;
        container.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutBack).OnComplete(OnShow);
    }

    protected virtual void OnStart()
    {
    }

    protected virtual void OnShow()
    {
    }

    public virtual void Close()
    {
        // A pop-up closes once, however many callers ask.
        if (m_closing)
        {
            return;
        }
        m_closing = true;
        AudioManager.Instance.PlaySoundEffect("UI/pop_up_close");
        container.DOScale(Vector3.zero, 0.25f).SetEase(Ease.InBack).OnComplete(() =>
        {
            onCloseEvent.Invoke();
            Destroy(gameObject);
        });
    }
}
