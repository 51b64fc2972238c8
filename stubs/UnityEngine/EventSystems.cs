// Stand-in for the Unity engine's event system (UnityEngine.EventSystems), not Unity itself: the
// pointer handler interfaces, and Pointer, which the host uses as a finger. A press goes to the
// topmost graphic under it: a sized graphic drawn over the target (a full-screen block layer, an
// overlay) takes it, and the event goes up from the graphic hit to the first object that handles it.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    public struct RaycastResult
    {
        public Vector3 worldPosition;
    }

    public class PointerEventData
    {
        public RaycastResult pointerCurrentRaycast;
    }

    public interface IPointerClickHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IBeginDragHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler { void OnEndDrag(PointerEventData eventData); }

    /// <summary>Not a Unity API: the finger the host moves.</summary>
    public static class Pointer
    {
        /// <summary>
        /// A tap on the object: the first object up from it with an enabled Button, Toggle or click
        /// handler gets it, each of those handlers. Returns what took it, or why nothing did.
        /// </summary>
        public static string Tap(GameObject target)
        {
            Input.PressMouse();
            var blocker = Blocker(target);
            if (blocker != null) return "blocked by " + blocker.name;
            if (target.transform.lossyScale.x == 0 || target.transform.lossyScale.y == 0) return target.name + " is scaled to nothing";
            for (var t = target.transform; t != null; t = t.parent)
            {
                var handlers = t.GetComponentsInChildren<Behaviour>().Where(c => c.gameObject == t.gameObject && c.enabled
                    && (c is Button || c is Toggle || c is IPointerClickHandler)).ToList();
                foreach (var h in handlers)
                {
                    if (h is Button) ((Button)h).onClick.Invoke();
                    else if (h is Toggle) ((Toggle)h).isOn = !((Toggle)h).isOn;
                    else ((IPointerClickHandler)h).OnPointerClick(At(t.position));
                }
                if (handlers.Count > 0) return "tapped " + t.name;
            }
            return "nothing takes a tap on " + target.name;
        }

        /// <summary>The drag handler that a press on the object reaches, or null.</summary>
        public static IDragHandler DragHandler(GameObject target)
        {
            if (Blocker(target) != null) return null;
            for (var t = target.transform; t != null; t = t.parent)
            {
                var h = t.GetComponent<IDragHandler>();
                if (h != null) return h;
            }
            return null;
        }

        public static PointerEventData At(Vector3 worldPosition)
        {
            return new PointerEventData { pointerCurrentRaycast = new RaycastResult { worldPosition = worldPosition } };
        }

        /// <summary>The topmost sized graphic drawn over the target and covering its position, if any.</summary>
        public static GameObject Blocker(GameObject target)
        {
            var order = DrawOrder();
            int index = order.IndexOf(target.transform);
            Vector3 p = target.transform.position;
            GameObject top = null;
            for (int i = index + 1; i < order.Count; i++)
            {
                var t = order[i];
                var g = t.GetComponent<Graphic>();
                var rt = t as RectTransform;
                if (g == null || !g.enabled || !g.raycastTarget || rt == null || !t.gameObject.activeInHierarchy || IsUnder(t, target.transform)) continue;
                Vector3 s = t.lossyScale;
                float hw = System.Math.Abs(rt.sizeDelta.x * s.x) / 2, hh = System.Math.Abs(rt.sizeDelta.y * s.y) / 2;
                if (hw > 0 && hh > 0 && System.Math.Abs(p.x - t.position.x) <= hw && System.Math.Abs(p.y - t.position.y) <= hh) top = t.gameObject;
            }
            return top;
        }

        static bool IsUnder(Transform t, Transform ancestor)
        {
            for (; t != null; t = t.parent) if (t == ancestor) return true;
            return false;
        }

        /// <summary>Roots by their canvas's sortingOrder (a root with none is under every canvas), then the hierarchy.</summary>
        static List<Transform> DrawOrder()
        {
            var all = Engine.LiveTransforms().ToList();
            var roots = all.Where(t => t.parent == null).ToList();
            return roots.OrderBy(r => { var c = r.GetComponent<Canvas>(); return c ? c.sortingOrder : int.MinValue; })
                .SelectMany(r => all.Where(t => t.root == r)).ToList();
        }
    }
}
