using System;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// The part of a tool that touches targets. While the tool is dragged over one of its targets, the
/// hover event fires with the tool once a frame, currentCollider being that target. The drag start
/// and end events fire as the finger takes and lets go of the tool.
/// </summary>
public class CollisionTriggerTool : MonoBehaviour
{
    [Serializable]
    public class ToolEvent : UnityEvent<CollisionTriggerTool> { }

    public UGUIDrag drager;
    public Collider2D[] targets = new Collider2D[0];
    /// <summary>
    /// Shown while the tool is dragged; may be null.
    /// </summary>
    public RectTransform draggingTip;
    /// <summary>
    /// Played, looping, while the tool is over a target; may be empty.
    /// </summary>
    public string hoverSound;

    public ToolEvent onHover = new ToolEvent();
    public UnityEvent onDragStart = new UnityEvent();
    public UnityEvent onDragEnd = new UnityEvent();

    [HideInInspector]
    public Collider2D currentCollider;

    void Awake()
    {
        drager.OnDragBegin += OnDragBegin;
        drager.OnDragEnd += OnDragEnd;
    }

    void OnDestroy()
    {
        drager.OnDragBegin -= OnDragBegin;
        drager.OnDragEnd -= OnDragEnd;
    }

    void OnDragBegin()
    {
        if (draggingTip)
        {
            draggingTip.gameObject.SetActive(true);
        }
        onDragStart.Invoke();
    }

    void OnDragEnd()
    {
        HideDraggingTip();
        StopSounds();
        onDragEnd.Invoke();
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        Hover(other);
    }

    void OnTriggerStay2D(Collider2D other)
    {
        Hover(other);
    }

    void Hover(Collider2D other)
    {
        if (!enabled || !drager.isDragging || Array.IndexOf(targets, other) < 0)
        {
            return;
        }
        currentCollider = other;
        if (!string.IsNullOrEmpty(hoverSound))
        {
            AudioManager.Instance.PlayMusic(hoverSound, 1, true, false, true);
        }
        onHover.Invoke(this);
    }

    public void SetDragEnable(bool enable)
    {
        drager.SetDragEnable(enable);
    }

    public void HideDraggingTip()
    {
        if (draggingTip)
        {
            draggingTip.gameObject.SetActive(false);
        }
    }

    public void StopSounds()
    {
        if (!string.IsNullOrEmpty(hoverSound))
        {
            AudioManager.Instance.StopMusicByPath(hoverSound);
        }
    }
}
