// Stand-in of UnityEngine.Events, written from the app's calls. Listeners added in code are
// runtime listeners; the scene's wiring is kept as persistent calls (target and method name),
// which Instantiate points (with object arguments) at the clone's components, as Unity does.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        sealed class PersistentCall
        {
            public Object Target;
            public string Method;
            public object[] Arguments;
        }

        readonly List<PersistentCall> m_persistent = new List<PersistentCall>();
        protected readonly List<Delegate> m_runtime = new List<Delegate>();

        /// <summary>The scene's wiring: calls p_method of p_target, with fixed arguments if given,
        /// else with the event's own arguments where the method takes them.</summary>
        public void AddPersistentListener(Object p_target, string p_method, params object[] p_arguments)
        {
            m_persistent.Add(new PersistentCall { Target = p_target, Method = p_method, Arguments = p_arguments });
        }

        public void RemoveAllListeners() { m_runtime.Clear(); }

        internal UnityEventBase CloneFor(Dictionary<Object, Object> p_map)
        {
            var l_copy = (UnityEventBase)Activator.CreateInstance(GetType());
            foreach (PersistentCall c in m_persistent)
                l_copy.m_persistent.Add(new PersistentCall
                {
                    Target = p_map.TryGetValue(c.Target, out Object t) ? t : c.Target,
                    Method = c.Method,
                    Arguments = c.Arguments.Select(a => a is Object o && p_map.TryGetValue(o, out Object m) ? m : a).ToArray()
                });
            return l_copy;
        }

        protected void InvokeAll(params object[] p_args)
        {
            foreach (PersistentCall c in m_persistent.ToList())
            {
                if (c.Target == null) continue;
                object[] l_args = c.Arguments.Length > 0 ? c.Arguments : p_args;
                MethodInfo l_mi = c.Target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public)
                    .FirstOrDefault(m => m.Name == c.Method && m.GetParameters().Length == l_args.Length)
                    ?? c.Target.GetType().GetMethod(c.Method, Type.EmptyTypes);
                if (l_mi.GetParameters().Length == 0) l_args = null;
                l_mi.Invoke(c.Target, l_args);
            }
            foreach (Delegate d in m_runtime.ToList()) d.DynamicInvoke(p_args);
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { m_runtime.Add(call); }
        public void Invoke() { InvokeAll(); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { m_runtime.Add(call); }
        public void Invoke(T0 arg0) { InvokeAll(arg0); }
    }
}
