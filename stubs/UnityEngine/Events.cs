// Stand-in for the Unity engine's events (UnityEngine.Events), not Unity itself: a UnityEvent calls
// the methods bound to it in the scene (persistent calls, copied with their object) and then the
// listeners added at run time.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        struct PersistentCall
        {
            public Object target;
            public string method;
            public bool hasArgument;
            public object argument;
        }

        List<PersistentCall> m_persistent = new List<PersistentCall>();

        /// <summary>Binds the target's method as the scene does: it gets the event's own arguments.</summary>
        public void Bind(Object target, string method) { m_persistent.Add(new PersistentCall { target = target, method = method }); }

        /// <summary>Binds the target's method with a fixed argument, as the scene does.</summary>
        public void Bind(Object target, string method, object argument)
        {
            m_persistent.Add(new PersistentCall { target = target, method = method, hasArgument = true, argument = argument });
        }

        protected void InvokePersistent(object[] args)
        {
            foreach (var call in m_persistent.ToArray())
            {
                if (!call.target) continue;
                var m = Engine.FindMethod(call.target.GetType(), call.method);
                if (m == null)
                {
                    Engine.Error(call.target.GetType().Name + " has no method " + call.method);
                    continue;
                }
                int n = m.GetParameters().Length;
                Engine.Call(call.target, m, n == 0 ? null : call.hasArgument ? new[] { call.argument } : args);
            }
        }

        internal UnityEventBase Copy(Func<Object, Object> remap)
        {
            var copy = (UnityEventBase)Activator.CreateInstance(GetType(), true);
            copy.m_persistent = m_persistent.Select(c => new PersistentCall
            {
                target = remap(c.target),
                method = c.method,
                hasArgument = c.hasArgument,
                argument = c.argument is Object ? remap((Object)c.argument) : c.argument
            }).ToList();
            return copy;
        }
    }

    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> m_listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) { m_listeners.Add(call); }

        public void Invoke()
        {
            InvokePersistent(null);
            foreach (var l in m_listeners.ToArray()) l();
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        readonly List<UnityAction<T0>> m_listeners = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) { m_listeners.Add(call); }

        public void Invoke(T0 arg0)
        {
            InvokePersistent(new object[] { arg0 });
            foreach (var l in m_listeners.ToArray()) l(arg0);
        }
    }
}
