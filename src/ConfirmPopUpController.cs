using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// A yes or no question, one at a time: Show asks it and animates in; each answer animates out, then
/// runs the callback with the answer and destroys the pop-up.
/// </summary>
public class ConfirmPopUpController : MonoBehaviour
{
    public enum PopupType
    {
        Quit_Game
    }

    public static ConfirmPopUpController instance;
    public Image mask;
    public RectTransform container;
    public Text word;

    private Action<bool> m_callBack;

    void Awake()
    {
        instance = this;
        var c = mask.color;
        c.a = 0;
        mask.color = c;
        container.localScale = Vector3.zero;
    }

    public void Show(PopupType type, Action<bool> callBack)
    {
        if (type == PopupType.Quit_Game)
        {
            word.text = "Are you sure you want to quit?";
        }
        m_callBack = callBack;
        mask.DOFade(0.5f, 0.25f);
        AudioManager.Instance.PlaySoundEffect("UI/pop_up_open");
        container.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutBack).SetDelay(0.2f);
    }

    public void OnClickYes()
    {
        Answer(true);
    }

    public void OnClickNo()
    {
        Answer(false);
    }

    private void Answer(bool result)
    {
        // Disabled while closing, so a second tap gives no second answer.
        if (!enabled)
        {
            return;
        }
        enabled = false;
        AudioManager.Instance.PlaySoundEffect("UI/button_common");
        mask.DOFade(0f, 0.25f);
        AudioManager.Instance.PlaySoundEffect("UI/pop_up_close");
        container.DOScale(Vector3.zero, 0.3f).SetEase(Ease.InBack).OnComplete(() =>
        {
            if (m_callBack != null)
            {
                m_callBack(result);
            }
            Destroy(gameObject);
        });
    }

    /// <summary>
    /// Puts the "ConfirmAlertPop" prefab under the object tagged "Canvas"; null when the prefab is
    /// missing.
    /// </summary>
    public static ConfirmPopUpController CreateAlert()
    {
        var alertPrefab = Resources.Load<RectTransform>("ConfirmAlertPop");
        if (alertPrefab)
        {
            var alert = Instantiate(alertPrefab);
            alert.SetParent(GameObject.FindGameObjectWithTag("Canvas").transform);
            alert.localScale = Vector3.one;
            alert.localPosition = Vector3.zero;
            return alert.GetComponent<ConfirmPopUpController>();
        }
        return null;
    }

    void OnDestroy()
    {
        if (instance == this) instance = null;
    }
}
