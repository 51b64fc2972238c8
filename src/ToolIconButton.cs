using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// A choice icon (a colour, a paper) that may sit behind the decoration store. OnSetLock locks an
/// icon of shopType Full_Decora unless all content or the full version is owned; a tap on a locked
/// icon opens the decoration mini store, whose reward video unlocks it.
/// </summary>
public class ToolIconButton : MonoBehaviour, IPointerClickHandler
{
    public string id;
    public IapPopUp.IapShopType iapShopType;
    public GameObject lockIcon;

    private bool m_locked;

    /// <summary>
    /// An icon shows its lock from the start, before any list sets it again.
    /// </summary>
    void Start()
    {
        OnSetLock();
    }

    public void OnSetLock()
    {
        Unlock(iapShopType != IapPopUp.IapShopType.Full_Decora || UnlockManager.instance.GetUnlockAllContent() || UnlockManager.instance.GetUnlockFullVersion());
    }

    /// <summary>
    /// True takes the lock away and lets the icon's button choose it; false locks it.
    /// </summary>
    public void Unlock(bool unlock)
    {
        m_locked = !unlock;
        lockIcon.SetActive(m_locked);
        GetComponent<Button>().enabled = unlock;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (m_locked)
        {
            AudioManager.Instance.PlaySoundEffect("UI/button_common");
            BasePopUp.Show<IapPopUp>("IapPopUp_Decora").SetVideoUnlockCallback(id, () =>
            {
                Unlock(true);
            });
        }
    }
}
