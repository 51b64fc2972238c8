// Stand-in for the Unity engine (UnityEngine), not Unity itself: objects, game objects, components
// and the transform hierarchy, with the Unity behaviour the game's scripts rely on (a destroyed
// object is == null and false, lifecycle messages as components and objects come and go).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        [NonSerialized] internal string m_name = "";
        [NonSerialized] internal bool m_destroyed;

        public string name
        {
            get { var c = this as Component; return c != null ? c.gameObject.m_name : m_name; }
            set { var c = this as Component; if (c != null) c.gameObject.m_name = value; else m_name = value; }
        }

        public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && !o.m_destroyed; }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = !a, bNull = !b;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }
        /// <summary>
        /// A destroyed object never equals null here. Unity's Equals, like its ==, counts a
        /// destroyed object as equal to null.
        /// </summary>
        public override bool Equals(object other) { return ReferenceEquals(this, other); }
        public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
        /// <summary>
        /// Only the bare name is returned. Unity's ToString adds the type in brackets, as in
        /// "Player (UnityEngine.GameObject)".
        /// </summary>
        public override string ToString() { return name; }

        /// <summary>A deep copy of the object's hierarchy; references inside it point at the copies.</summary>
        public static T Instantiate<T>(T original) where T : Object { return (T)Engine.Instantiate(original); }

        /// <summary>A game object goes at the end of the frame; a component is removed then.</summary>
        public static void Destroy(Object obj) { Engine.Destroy(obj, false); }

        /// <summary>
        /// allowDestroyingAssets is ignored here. Unity refuses to destroy an asset unless that
        /// argument is true.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets = false) { Engine.Destroy(obj, true); }

        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            if (go) go.transform.root.gameObject.m_scene = Engine.Persistent;
        }
    }

    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> m_components = new List<Component>();
        [NonSerialized] internal bool m_active = true;
        /// <summary>0: an asset (a prefab, never live); Engine.Persistent: kept across loads; else the scene's handle.</summary>
        [NonSerialized] internal int m_scene;
        /// <summary>
        /// Any string is accepted. Unity throws when a tag is set that is not defined in the
        /// project's tag list.
        /// </summary>
        public string tag = "Untagged";

        public GameObject(string name) : this(name, null) { }

        /// <summary>A RectTransform among the types makes it a UI object.</summary>
        public GameObject(string name, params Type[] components)
        {
            m_name = name;
            m_scene = Engine.NewObjectScene;
            bool rect = components != null && Array.IndexOf(components, typeof(RectTransform)) >= 0;
            Attach(rect ? new RectTransform() : new Transform());
            if (m_scene != 0) Engine.AddRoot(transform);
            if (components != null)
                foreach (var t in components)
                    if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
        }

        internal GameObject() { }

        internal void Attach(Component c)
        {
            c.m_gameObject = this;
            m_components.Add(c);
        }

        public Transform transform { get { return (Transform)m_components[0]; } }
        public bool activeSelf { get { return m_active; } }
        public bool activeInHierarchy
        {
            get { return m_active && (transform.m_parent == null || transform.m_parent.gameObject.activeInHierarchy); }
        }
        internal bool live { get { return m_scene != 0 && !m_destroyed; } }

        public void SetActive(bool value)
        {
            if (m_active == value) return;
            bool was = activeInHierarchy;
            m_active = value;
            Engine.ActiveChanged(this, was);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            Engine.Added(c);
            return c;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        public Component GetComponent(Type type)
        {
            foreach (var c in m_components)
                if (!c.m_destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            var all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            Collect(transform, found, includeInactive);
            return found.ToArray();
        }

        static void Collect<T>(Transform t, List<T> found, bool includeInactive)
        {
            if (!includeInactive && !t.gameObject.activeInHierarchy) return;
            foreach (var c in t.gameObject.m_components)
                if (!c.m_destroyed && c is T) found.Add((T)(object)c);
            foreach (var child in t.m_children) Collect(child, found, includeInactive);
        }

        /// <summary>Calls the named method on every script of this object that has it.</summary>
        public void SendMessage(string methodName, object value)
        {
            // A method name that no script has is skipped in silence. Unity's SendMessage, with
            // its default RequireReceiver option, logs an error in that case.
            foreach (var c in m_components.ToArray())
            {
                var m = Engine.FindMethod(c.GetType(), methodName);
                if (m != null) Engine.Call(c, m, m.GetParameters().Length == 0 ? null : new[] { value });
            }
        }

        /// <summary>The first live, active object with the tag.</summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            // An unknown tag gives null here. Unity throws for a tag that is not defined, and
            // gives null only for a defined tag with no active object.
            foreach (var t in Engine.LiveTransforms())
                if (t.gameObject.tag == tag && t.gameObject.activeInHierarchy) return t.gameObject;
            return null;
        }
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject m_gameObject;
        public GameObject gameObject { get { return m_gameObject; } }
        public Transform transform { get { return m_gameObject.transform; } }
        public T GetComponent<T>() { return m_gameObject.GetComponent<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return m_gameObject.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return m_gameObject.GetComponentsInChildren<T>(includeInactive); }
        public void SendMessage(string methodName, object value) { m_gameObject.SendMessage(methodName, value); }
    }

    public class Behaviour : Component
    {
        internal bool m_enabled = true;

        public bool enabled
        {
            get { return m_enabled; }
            set
            {
                if (m_enabled == value) return;
                m_enabled = value;
                Engine.EnabledChanged(this);
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool m_awoken, m_started;

        /// <summary>Runs the routine at once up to its first yield; none starts on an inactive object.</summary>
        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }
        public void StopCoroutine(Coroutine routine) { Engine.StopCoroutines(this, routine); }
        public void StopAllCoroutines() { Engine.StopCoroutines(this, null); }
        public static void print(object message) { Debug.Log(message); }
    }

    public class Transform : Component, IEnumerable
    {
        [NonSerialized] internal Transform m_parent;
        [NonSerialized] internal List<Transform> m_children = new List<Transform>();
        internal Vector3 m_localPosition;
        internal Quaternion m_localRotation = Quaternion.identity;
        internal Vector3 m_localScale = Vector3.one;

        public Transform parent { get { return m_parent; } set { SetParent(value); } }
        public Transform root { get { return m_parent == null ? this : m_parent.root; } }
        public int childCount { get { return m_children.Count; } }
        public Transform GetChild(int index) { return m_children[index]; }
        public IEnumerator GetEnumerator() { return m_children.ToArray().GetEnumerator(); }

        public Vector3 localPosition { get { return m_localPosition; } set { m_localPosition = value; } }
        public Vector3 localScale { get { return m_localScale; } set { m_localScale = value; } }
        public Quaternion localRotation { get { return m_localRotation; } set { m_localRotation = value; } }
        public Vector3 localEulerAngles { get { return m_localRotation.eulerAngles; } set { m_localRotation = Quaternion.Euler(value); } }

        public Quaternion rotation
        {
            get { return m_parent == null ? m_localRotation : m_parent.rotation * m_localRotation; }
            set { m_localRotation = m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value; }
        }

        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }

        public Vector3 lossyScale { get { return m_parent == null ? m_localScale : Vector3.Scale(m_parent.lossyScale, m_localScale); } }

        public Vector3 position
        {
            get { return m_parent == null ? m_localPosition : m_parent.TransformPoint(m_localPosition); }
            set { m_localPosition = m_parent == null ? value : m_parent.InverseTransformPoint(value); }
        }

        public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 s = lossyScale;
            Vector3 q = Quaternion.Inverse(rotation) * (p - position);
            return new Vector3(s.x == 0 ? 0 : q.x / s.x, s.y == 0 ? 0 : q.y / s.y, s.z == 0 ? 0 : q.z / s.z);
        }

        /// <summary>A path of child names separated by '/', inactive children included.</summary>
        public Transform Find(string path)
        {
            Transform t = this;
            foreach (var part in path.Split('/'))
            {
                Transform next = null;
                foreach (var c in t.m_children)
                    if (c.name == part) { next = c; break; }
                if (next == null) return null;
                t = next;
            }
            return t;
        }

        public void SetParent(Transform parent) { SetParent(parent, true); }

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            bool was = gameObject.activeInHierarchy;
            if (m_parent != null) m_parent.m_children.Remove(this);
            else Engine.RemoveRoot(this);
            m_parent = parent;
            if (parent != null)
            {
                parent.m_children.Add(this);
                if (gameObject.m_scene != 0 && parent.gameObject.m_scene != 0) SetScene(parent.gameObject.m_scene);
            }
            else if (gameObject.m_scene != 0) Engine.AddRoot(this);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                Vector3 ps = parent == null ? Vector3.one : parent.lossyScale;
                m_localScale = new Vector3(ps.x == 0 ? 0 : scale.x / ps.x, ps.y == 0 ? 0 : scale.y / ps.y, ps.z == 0 ? 0 : scale.z / ps.z);
            }
            Engine.ActiveChanged(gameObject, was);
        }

        void SetScene(int scene)
        {
            gameObject.m_scene = scene;
            foreach (var c in m_children) c.SetScene(scene);
        }

        public void SetAsLastSibling()
        {
            if (m_parent != null)
            {
                m_parent.m_children.Remove(this);
                m_parent.m_children.Add(this);
            }
            else Engine.SetLastRoot(this);
        }
    }

    /// <summary>Anchors and pivot are taken at the centre: anchoredPosition is the local x and y. A UI
    /// object has no size until its scene gives it one, so only sized ones (full-screen layers) catch
    /// a pointer meant for another.</summary>
    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;

        public Vector2 anchoredPosition
        {
            get { return new Vector2(m_localPosition.x, m_localPosition.y); }
            set { m_localPosition = new Vector3(value.x, value.y, m_localPosition.z); }
        }
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class SpaceAttribute : Attribute
    {
        public SpaceAttribute() { }
        /// <summary>
        /// The height is dropped. Unity's SpaceAttribute keeps it for the Inspector, as
        /// HeaderAttribute keeps its text and RangeAttribute its min and max.
        /// </summary>
        public SpaceAttribute(float height) { }
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute
    {
    }
}
