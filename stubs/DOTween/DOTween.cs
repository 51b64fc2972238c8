// Stand-in for the DOTween tween library (DG.Tweening), not DOTween itself: real tweens, advanced
// every frame by the engine's Time.deltaTime, with only the shortcuts and settings the game's scripts
// call. A typed text prints itself when it is done.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public enum Ease { Linear, OutQuad, OutSine, OutCubic, OutQuart, InBack, OutBack }
    public enum LoopType { Restart, Yoyo }
    public enum ScrambleMode { None }

    public delegate void TweenCallback();
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T value);

    public abstract class Tween
    {
        internal object target;
        internal float duration, delay, waited, elapsed;
        internal int loops = 1, loopsDone;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal bool started, killed, nested;
        internal TweenCallback onComplete, onDone;

        /// <summary>Takes the start values, on the tween's first update.</summary>
        internal abstract void Startup();
        /// <summary>Puts the tweened values at time t (0..duration) of one loop.</summary>
        internal abstract void Goto(float t);

        internal void Complete()
        {
            killed = true;
            if (onDone != null) onDone();
            if (onComplete != null) onComplete();
        }

        /// <summary>Moves the tween on by dt seconds; false once it is over.</summary>
        internal bool Update(float dt)
        {
            if (killed) return false;
            var unityTarget = target as UnityEngine.Object;
            if (!ReferenceEquals(unityTarget, null) && !unityTarget)
            {
                killed = true;
                return false;
            }
            if (waited < delay)
            {
                waited += dt;
                if (waited < delay) return true;
                dt = waited - delay;
            }
            if (!started)
            {
                started = true;
                Startup();
            }
            elapsed += dt;
            while (elapsed >= duration)
            {
                loopsDone++;
                Goto(loopType == LoopType.Yoyo && loopsDone % 2 == 0 ? 0 : duration);
                if (loops != -1 && loopsDone >= loops || duration <= 0)
                {
                    Complete();
                    return false;
                }
                elapsed -= duration;
            }
            bool reverse = loopType == LoopType.Yoyo && loopsDone % 2 == 1;
            Goto(reverse ? duration - elapsed : elapsed);
            return true;
        }

        internal static float Eased(Ease ease, float k)
        {
            const float s = 1.70158f;
            switch (ease)
            {
                case Ease.Linear: return k;
                case Ease.OutSine: return (float)Math.Sin(k * Math.PI / 2);
                case Ease.OutCubic: return 1 - (1 - k) * (1 - k) * (1 - k);
                case Ease.OutQuart: return 1 - (1 - k) * (1 - k) * (1 - k) * (1 - k);
                case Ease.InBack: return k * k * ((s + 1) * k - s);
                case Ease.OutBack: k -= 1; return k * k * ((s + 1) * k + s) + 1;
                default: return k * (2 - k);
            }
        }
    }

    public class Tweener : Tween
    {
        internal Action startup;
        internal Action<float> apply;

        internal override void Startup() { startup(); }
        internal override void Goto(float t) { apply(duration <= 0 ? 1 : Eased(ease, t / duration)); }
    }

    /// <summary>Tweens, intervals and callbacks one after the other; loops restart it.</summary>
    public sealed class Sequence : Tween
    {
        readonly List<KeyValuePair<float, object>> m_items = new List<KeyValuePair<float, object>>();
        float m_at = -1;

        public Sequence Append(Tween t)
        {
            DOTween.s_tweens.Remove(t);
            t.nested = true;
            m_items.Add(new KeyValuePair<float, object>(duration, t));
            duration += t.delay + t.duration;
            return this;
        }

        public Sequence AppendInterval(float interval)
        {
            duration += interval;
            return this;
        }

        public Sequence AppendCallback(TweenCallback callback)
        {
            m_items.Add(new KeyValuePair<float, object>(duration, callback));
            return this;
        }

        public Sequence Play() { return this; }

        internal override void Startup() { }

        internal override void Goto(float t)
        {
            if (t < m_at) m_at = -1;
            foreach (var item in m_items)
            {
                var tween = item.Value as Tween;
                if (tween == null)
                {
                    if (item.Key > m_at && item.Key <= t) ((TweenCallback)item.Value)();
                    continue;
                }
                float local = t - item.Key - tween.delay;
                if (local < 0) continue;
                if (!tween.started)
                {
                    tween.started = true;
                    tween.Startup();
                }
                tween.Goto(Math.Min(local, tween.duration));
                if (local >= tween.duration && item.Key + tween.delay + tween.duration > m_at && tween.onComplete != null) tween.onComplete();
            }
            m_at = t;
        }
    }

    /// <summary>Waits while the tween runs; a killed tween ends the wait too.</summary>
    public sealed class WaitForCompletion : CustomYieldInstruction
    {
        readonly Tween m_tween;
        internal WaitForCompletion(Tween t) { m_tween = t; }
        public override bool keepWaiting { get { return !m_tween.killed; } }
    }

    public static class DOTween
    {
        internal static readonly List<Tween> s_tweens = new List<Tween>();

        static DOTween()
        {
            Engine.OnFrame += () =>
            {
                foreach (var t in s_tweens.ToArray())
                    if (!t.Update(Time.deltaTime)) s_tweens.Remove(t);
            };
            Engine.OnReset += () => s_tweens.Clear();
        }

        public static Sequence Sequence()
        {
            var s = new Sequence();
            s_tweens.Add(s);
            return s;
        }

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return Make(null, () => getter(), x => setter(x), endValue, duration, (a, b, k) => a + (b - a) * k);
        }

        internal static Tweener Make<T>(object target, Func<T> getter, Action<T> setter, T end, float duration, Func<T, T, float, T> lerp)
        {
            T start = default(T);
            var t = new Tweener { target = target, duration = duration };
            t.startup = () => start = getter();
            t.apply = k => setter(lerp(start, end, k));
            s_tweens.Add(t);
            return t;
        }

        /// <summary>Kills the running tweens of the target; with complete, they jump to their end first.</summary>
        internal static void Kill(object target, bool complete)
        {
            foreach (var t in s_tweens.ToArray())
                if (t.target == target && !t.killed)
                {
                    s_tweens.Remove(t);
                    if (complete)
                    {
                        if (!t.started) t.Startup();
                        t.Goto(t.duration);
                        t.Complete();
                    }
                    t.killed = true;
                }
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
        {
            t.loops = loops;
            t.loopType = loopType;
            return t;
        }
    }

    public static class TweenExtensions
    {
        /// <summary>A null tween is ignored, as DOTween's safe mode does.</summary>
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t == null || t.killed) return;
            DOTween.s_tweens.Remove(t);
            // With complete, this stub only runs the callbacks and leaves the values where they
            // are, unlike DOTween, whose Kill(true) first sets the tween to its end state;
            // DOKill(true) in this stub does move the values to the end.
            if (complete) t.Complete();
            t.killed = true;
        }

        public static CustomYieldInstruction WaitForCompletion(this Tween t) { return new WaitForCompletion(t); }
    }

    public static class ShortcutExtensions
    {
        static Vector3 Lerp(Vector3 a, Vector3 b, float k) { return Vector3.LerpUnclamped(a, b, k); }
        static float Lerp(float a, float b, float k) { return a + (b - a) * k; }

        /// <summary>
        /// Always returns 0 in this stub, whereas DOTween returns the number of tweens it killed.
        /// </summary>
        public static int DOKill(this Component target, bool complete = false)
        {
            DOTween.Kill(target, complete);
            return 0;
        }

        public static Tweener DOMove(this Transform t, Vector3 end, float duration) { return DOTween.Make(t, () => t.position, v => t.position = v, end, duration, Lerp); }
        public static Tweener DOLocalMove(this Transform t, Vector3 end, float duration) { return DOTween.Make(t, () => t.localPosition, v => t.localPosition = v, end, duration, Lerp); }
        public static Tweener DOScale(this Transform t, Vector3 end, float duration) { return DOTween.Make(t, () => t.localScale, v => t.localScale = v, end, duration, Lerp); }
        public static Tweener DOScale(this Transform t, float end, float duration) { return t.DOScale(new Vector3(end, end, end), duration); }

        public static Tweener DOMoveX(this Transform t, float end, float duration)
        {
            return DOTween.Make(t, () => t.position.x, x => { var p = t.position; p.x = x; t.position = p; }, end, duration, Lerp);
        }

        public static Tweener DOMoveY(this Transform t, float end, float duration)
        {
            return DOTween.Make(t, () => t.position.y, y => { var p = t.position; p.y = y; t.position = p; }, end, duration, Lerp);
        }

        public static Tweener DOLocalMoveX(this Transform t, float end, float duration)
        {
            return DOTween.Make(t, () => t.localPosition.x, x => { var p = t.localPosition; p.x = x; t.localPosition = p; }, end, duration, Lerp);
        }

        public static Tweener DOLocalMoveY(this Transform t, float end, float duration)
        {
            return DOTween.Make(t, () => t.localPosition.y, y => { var p = t.localPosition; p.y = y; t.localPosition = p; }, end, duration, Lerp);
        }

        /// <summary>
        /// snapping is ignored in this stub; in DOTween true rounds the tweened values to whole
        /// numbers.
        /// </summary>
        public static Tweener DOAnchorPosX(this RectTransform t, float end, float duration, bool snapping = false)
        {
            return DOTween.Make(t, () => t.anchoredPosition.x, x => t.anchoredPosition = new Vector2(x, t.anchoredPosition.y), end, duration, Lerp);
        }

        public static Tweener DOAnchorPosY(this RectTransform t, float end, float duration, bool snapping = false)
        {
            return DOTween.Make(t, () => t.anchoredPosition.y, y => t.anchoredPosition = new Vector2(t.anchoredPosition.x, y), end, duration, Lerp);
        }

        /// <summary>Turns by the shortest way to the given angles.</summary>
        public static Tweener DORotate(this Transform t, Vector3 end, float duration)
        {
            return DOTween.Make(t, () => t.eulerAngles, v => t.eulerAngles = v, end, duration, LerpAngles);
        }

        public static Tweener DOLocalRotate(this Transform t, Vector3 end, float duration)
        {
            return DOTween.Make(t, () => t.localEulerAngles, v => t.localEulerAngles = v, end, duration, LerpAngles);
        }

        static Vector3 LerpAngles(Vector3 a, Vector3 b, float k)
        {
            return new Vector3(a.x + Delta(a.x, b.x) * k, a.y + Delta(a.y, b.y) * k, a.z + Delta(a.z, b.z) * k);
        }

        static float Delta(float from, float to)
        {
            float d = (to - from) % 360f;
            if (d > 180f) d -= 360f;
            if (d < -180f) d += 360f;
            return d;
        }

        public static Tweener DOFade(this Graphic g, float end, float duration)
        {
            return DOTween.Make(g, () => g.color.a, a => { var c = g.color; c.a = a; g.color = c; }, end, duration, Lerp);
        }

        public static Tweener DOFade(this SpriteRenderer r, float end, float duration)
        {
            return DOTween.Make(r, () => r.color.a, a => { var c = r.color; c.a = a; r.color = c; }, end, duration, Lerp);
        }

        public static Tweener DOFade(this CanvasGroup g, float end, float duration)
        {
            return DOTween.Make(g, () => g.alpha, a => g.alpha = a, end, duration, Lerp);
        }

        /// <summary>Types the text over the duration: the typed part of the new text, then what is left of the old.</summary>
        public static Tweener DOText(this Text text, string end, float duration, bool richTextEnabled = true, ScrambleMode scrambleMode = ScrambleMode.None, string scrambleChars = null)
        {
            // richTextEnabled is ignored in this stub, so tags are typed out character by
            // character, unlike DOTween, which with rich text on keeps tags whole while typing.
            var t = DOTween.Make(text, () => text.text, v => text.text = v, end, duration, (a, b, k) =>
            {
                int n = (int)Math.Round(b.Length * k);
                return b.Substring(0, n) + (a.Length > n ? a.Substring(n) : "");
            });
            t.ease = Ease.Linear;
            t.onDone = () => { if (end.Trim().Length > 0) Engine.Log("text: " + end); };
            return t;
        }
    }

    /// <summary>A tween set up in the scene: here a local turn to endValue (beyond 360 degrees), looped, played and paused by hand.</summary>
    public class DOTweenAnimation : MonoBehaviour
    {
        public Vector3 endValue;
        public float duration = 1;
        public int loops = -1;
        Tween m_tween;

        public void DOPlay()
        {
            if (m_tween == null || m_tween.killed) m_tween = DOTween.Make(transform, () => transform.localEulerAngles, v => transform.localEulerAngles = v, endValue, duration, Vector3.LerpUnclamped).SetEase(Ease.Linear).SetLoops(loops);
            else if (!DOTween.s_tweens.Contains(m_tween)) DOTween.s_tweens.Add(m_tween);
        }

        public void DOPause() { DOTween.s_tweens.Remove(m_tween); }
    }
}
