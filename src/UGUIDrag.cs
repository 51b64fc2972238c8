using System;
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;

/// <summary>
/// A tool in a tool bar that the finger drags: dragTarget follows the finger, and a tool let go goes
/// back home. A disabled tool cannot be dragged.
/// </summary>
public class UGUIDrag : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public Transform dragTarget;
    public float backTime = 0.3f;

    /// <summary>
    /// Raised when BackPosition has brought the tool home.
    /// </summary>
    public event Action<UGUIDrag> OnTweenOverAction;
    public event Action OnDragBegin;
    public event Action OnDragEnd;

    private Vector3 m_home;
    private Vector3 m_offset;
    private bool m_dragging;
    /// <summary>
    /// Set when the tool leaves the finger before it is let go: SetDragEnable(false) or BackPosition.
    /// </summary>
    private bool m_cut;
    private bool m_dragEnable = true;
    private bool m_returning;

    /// <summary>
    /// True while the finger moves the tool.
    /// </summary>
    public bool isDragging
    {
        get { return m_dragging && !m_cut; }
    }

    /// <summary>
    /// False takes the tool from the finger and allows no new drag until it is set true again.
    /// </summary>
    public void SetDragEnable(bool enable)
    {
        m_dragEnable = enable;
        if (!enable)
        {
            m_cut = true;
        }
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        if (!enabled || !m_dragEnable)
        {
            return;
        }
        // A tool taken again on its way home keeps the home it had.
        if (!m_returning)
        {
            m_home = dragTarget.localPosition;
        }
        m_returning = false;
        dragTarget.DOKill();
        m_offset = dragTarget.position - eventData.pointerCurrentRaycast.worldPosition;
        m_dragging = true;
        m_cut = false;
        if (OnDragBegin != null)
        {
            OnDragBegin();
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (isDragging)
        {
            dragTarget.position = eventData.pointerCurrentRaycast.worldPosition + m_offset;
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (!m_dragging)
        {
            return;
        }
        m_dragging = false;
        if (OnDragEnd != null)
        {
            OnDragEnd();
        }
        // A tool let go off any target goes home; one taken by a target is sent back by it.
        if (!m_cut)
        {
            BackPosition();
        }
    }

    /// <summary>
    /// Tweens dragTarget home, then raises OnTweenOverAction.
    /// </summary>
    public void BackPosition()
    {
        m_cut = true;
        m_returning = true;
        dragTarget.DOKill();
        dragTarget.DOLocalMove(m_home, backTime).OnComplete(() =>
        {
            m_returning = false;
            if (OnTweenOverAction != null)
            {
                OnTweenOverAction(this);
            }
        });
    }
}
