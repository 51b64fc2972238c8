/*
 * Shows a modal tip. Show sets the text, fades a background mask to half opacity and scales the
 * panel in with a bounce. Closing reverses both, then runs the collected callbacks and destroys
 * the object. CreateAlert builds a copy from a resource under the object tagged Canvas, Show opens
 * it, and OnClickClose ends it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class GameTipPopUpController : MonoBehaviour
{
    public static GameTipPopUpController instance;
    public Image mask;
    public RectTransform container;
    public Text word;

    public event Action OnCallBack;

    void Awake()
    {
        instance = this;
        // The pop-up starts hidden, with the mask fully transparent and the panel at zero scale,
        // so the tweens in Show have a start point.
        var c = mask.color;
        c.a = 0;
        mask.color = c;
        container.localScale = Vector3.zero;
    }

    /// <summary>
    /// Shows the alert.
    /// </summary>
    /// <param name="tip">Tip.</param>
    /// <param name="callBack">Call back.</param>
    public void Show(string tip, Action callBack)
    {
        Messenger.DispatchEvent("event_popup");
        word.text = tip;
        mask.DOFade(0.5f, 0.25f);
        AudioManager.Instance.PlaySoundEffect("UI/pop_up_open");
        container.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutBack).SetDelay(0.2f);
        // Callbacks add up rather than replace each other, so calling Show twice runs both
        // callbacks on close.
        OnCallBack += callBack;
    }

    public void OnClickClose()
    {
        if (enabled)
        {
            AudioManager.Instance.PlaySoundEffect("UI/button_common");
            Close();
        }
    }

    private void Close()
    {
        // Disabling the component makes OnClickClose ignore further clicks while the close tween
        // runs.
        enabled = false;
        mask.DOFade(0f, 0.25f);
        AudioManager.Instance.PlaySoundEffect("UI/pop_up_close");
        container.DOScale(Vector3.zero, 0.3f).SetEase(Ease.InBack).OnComplete(() =>
        {
            if (OnCallBack != null)
            {
                OnCallBack();
            }
            // Destruction waits until the shrink tween has ended and the callbacks have run.
            Destroy(gameObject);
        });
    }

    public static GameTipPopUpController CreateAlert()
    {
        var alertPrefab = Resources.Load<RectTransform>("GameTipAlertPop");
        if (alertPrefab)
        {
            var alert = Instantiate(alertPrefab);
            alert.SetParent(GameObject.FindGameObjectWithTag("Canvas").transform);
            alert.localScale = Vector3.one;
            alert.localPosition = Vector3.zero;
            return alert.GetComponent<GameTipPopUpController>();
        }
        // Returns null when the resource cannot be loaded.
        return null;
    }

    void OnDestroy() {
        // A newer pop-up made while this one closed stays the instance.
        if (instance == this) instance = null;
    }
}
