// Stand-in for the Unity engine's UI (UnityEngine.UI), not Unity itself: graphics keep their colour,
// sprite and text; a button or toggle answers the pointer through its event, as Unity's does.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
        /// <summary>Whether the graphic catches a pointer (see UnityEngine.EventSystems.Pointer).</summary>
        public bool raycastTarget = true;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Button : Behaviour
    {
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();
        public Image image { get { return GetComponent<Image>(); } }
    }

    /// <summary>A change of isOn raises onValueChanged; a tap flips it.</summary>
    public class Toggle : Behaviour
    {
        public class ToggleEvent : UnityEvent<bool> { }

        public ToggleEvent onValueChanged = new ToggleEvent();
        bool m_isOn;

        public bool isOn
        {
            get { return m_isOn; }
            set
            {
                if (m_isOn == value) return;
                m_isOn = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class Scrollbar : Behaviour
    {
        float m_size = 0.2f;
        /// <summary>Clamped to 0..1.</summary>
        public float size { get { return m_size; } set { m_size = Mathf.Clamp01(value); } }
    }
}

namespace UnityEngine.Video
{
    /// <summary>Named by a using directive only; none of its members is called.</summary>
    public class VideoPlayer : Behaviour
    {
    }
}
