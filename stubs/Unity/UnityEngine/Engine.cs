// Stand-in of the Unity player's core: the scene, the messages it sends to components (Awake,
// OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy, OnApplicationFocus/Pause),
// Instantiate, end-of-frame Destroy, coroutines and the frame itself.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    /// <summary>The scene and the frame loop; UnityPlayer.Player drives it.</summary>
    public static class Engine
    {
        internal static readonly List<GameObject> s_roots = new List<GameObject>();
        static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
        static readonly List<MonoBehaviour> s_pendingStart = new List<MonoBehaviour>();
        static readonly List<Object> s_pendingDestroy = new List<Object>();
        static readonly List<CoroutineState> s_coroutines = new List<CoroutineState>();
        static readonly Dictionary<(Type, string), MethodInfo> s_methods = new Dictionary<(Type, string), MethodInfo>();
        static readonly HashSet<Type> s_filling = new HashSet<Type>();

        /// <summary>Runs after Update and coroutines, before LateUpdate (DOTween, Doozy timers).</summary>
        public static event Action AfterUpdate;
        /// <summary>Exceptions thrown by the app's code during messages and handlers.</summary>
        public static readonly List<Exception> Errors = new List<Exception>();
        public static int frameCount;

        /// <summary>Forgets the whole scene: used before a new scene is built.</summary>
        public static void Reset()
        {
            s_roots.Clear();
            s_behaviours.Clear();
            s_pendingStart.Clear();
            s_pendingDestroy.Clear();
            s_coroutines.Clear();
            Errors.Clear();
            frameCount = 0;
        }

        /// <summary>Every object of the scene, depth first, in sibling order.</summary>
        public static IEnumerable<GameObject> AllObjects()
        {
            foreach (GameObject l_root in s_roots.ToList())
                foreach (GameObject g in Subtree(l_root)) yield return g;
        }

        public static IEnumerable<GameObject> Subtree(GameObject p_root)
        {
            yield return p_root;
            foreach (Transform l_child in p_root.transform.m_children.ToList())
                foreach (GameObject g in Subtree(l_child.gameObject)) yield return g;
        }

        public static bool HasPendingWork
        {
            get { return s_pendingStart.Count > 0 || s_pendingDestroy.Count > 0 || s_coroutines.Count > 0; }
        }

        // ---------------------------------------------------------------- messages

        static MethodInfo Message(Type p_type, string p_name)
        {
            if (s_methods.TryGetValue((p_type, p_name), out MethodInfo l_mi)) return l_mi;
            for (Type t = p_type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                l_mi = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == p_name && m.GetParameters().Length <= 1);
                if (l_mi != null) break;
            }
            s_methods[(p_type, p_name)] = l_mi;
            return l_mi;
        }

        internal static void Send(MonoBehaviour p_target, string p_name, params object[] p_args)
        {
            MethodInfo l_mi = Message(p_target.GetType(), p_name);
            if (l_mi == null) return;
            object[] l_args = l_mi.GetParameters().Length == 0 ? null : p_args;
            Run(() => l_mi.Invoke(p_target, l_args));
        }

        /// <summary>Runs app code as Unity does: an exception is logged and the frame goes on.</summary>
        public static void Run(Action p_action)
        {
            try { p_action(); }
            catch (Exception e)
            {
                while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
                Errors.Add(e);
                Debug.LogException(e);
            }
        }

        // ---------------------------------------------------------------- lifecycle

        internal static void OnComponentAdded(Component p_comp)
        {
            if (p_comp is MonoBehaviour l_mb)
            {
                s_behaviours.Add(l_mb);
                if (p_comp.gameObject.activeInHierarchy) Activate(l_mb);
            }
        }

        static void Activate(MonoBehaviour p_mb)
        {
            if (p_mb.m_destroyed) return;
            if (!p_mb.m_awoken)
            {
                p_mb.m_awoken = true;
                FillSerializedFields(p_mb);
                Send(p_mb, "Awake");
            }
            if (p_mb.enabled && !p_mb.m_enableSent && p_mb.gameObject.activeInHierarchy)
            {
                p_mb.m_enableSent = true;
                Send(p_mb, "OnEnable");
                if (!p_mb.m_started && !s_pendingStart.Contains(p_mb)) s_pendingStart.Add(p_mb);
            }
        }

        static void Deactivate(MonoBehaviour p_mb)
        {
            if (!p_mb.m_enableSent) return;
            p_mb.m_enableSent = false;
            // This is also reached when enabled turns false, so disabling a component stops its
            // coroutines here. In Unity they go on until the GameObject is deactivated or the
            // component is destroyed.
            StopCoroutines(p_mb);
            Send(p_mb, "OnDisable");
        }

        internal static void OnEnabledChanged(Behaviour p_behaviour)
        {
            if (!(p_behaviour is MonoBehaviour l_mb)) return;
            if (l_mb.enabled && l_mb.gameObject.activeInHierarchy) Activate(l_mb);
            else if (!l_mb.enabled) Deactivate(l_mb);
        }

        internal static void SetActive(GameObject p_go, bool p_value)
        {
            if (p_go.m_activeSelf == p_value) return;
            bool l_before = p_go.activeInHierarchy;
            p_go.m_activeSelf = p_value;
            bool l_after = p_go.activeInHierarchy;
            if (l_before != l_after) HierarchyActiveChanged(p_go, l_after);
        }

        static void HierarchyActiveChanged(GameObject p_go, bool p_active)
        {
            foreach (GameObject g in Subtree(p_go))
            {
                if (g.activeInHierarchy != p_active) continue;
                foreach (MonoBehaviour l_mb in g.m_components.OfType<MonoBehaviour>().ToList())
                {
                    if (p_active) Activate(l_mb);
                    else Deactivate(l_mb);
                }
            }
        }

        internal static void SetParent(GameObject p_go, Transform p_parent)
        {
            bool l_before = p_go.activeInHierarchy;
            Transform l_t = p_go.transform;
            if (l_t.m_parent != null) l_t.m_parent.m_children.Remove(l_t);
            else s_roots.Remove(p_go);
            l_t.m_parent = p_parent;
            if (p_parent != null) p_parent.m_children.Add(l_t);
            else s_roots.Add(p_go);
            bool l_after = p_go.activeInHierarchy;
            if (l_before != l_after) HierarchyActiveChanged(p_go, l_after);
        }

        /// <summary>
        /// Unity fills serialized fields from the scene. A public or [SerializeField] field of a
        /// GameObject or component type that is still null when the component wakes gets a new
        /// child object (carrying that component), so a view's labels and buttons exist without a
        /// scene; a null UnityEvent field gets a new event. What must be shared is wired by the start.
        /// </summary>
        static void FillSerializedFields(MonoBehaviour p_mb)
        {
            Type l_type = p_mb.GetType();
            // A type that is already being filled further up the chain is skipped. A field of such
            // a type stays null through the component case below, so two views that refer to each
            // other do not nest without end.
            if (!s_filling.Add(l_type)) return;
            try
            {
                foreach (FieldInfo f in SerializedFields(l_type))
                {
                    if (f.GetValue(p_mb) != null) continue;
                    Type ft = f.FieldType;
                    if (typeof(UnityEventBase).IsAssignableFrom(ft) && !ft.IsAbstract)
                        f.SetValue(p_mb, Activator.CreateInstance(ft));
                    else if (ft == typeof(GameObject))
                        f.SetValue(p_mb, NewChild(p_mb, f.Name));
                    else if (ft == typeof(Transform) || ft == typeof(RectTransform))
                        f.SetValue(p_mb, NewChild(p_mb, f.Name).transform);
                    else if (typeof(Component).IsAssignableFrom(ft) && !ft.IsAbstract && !s_filling.Contains(ft))
                        f.SetValue(p_mb, NewChild(p_mb, f.Name).AddComponent(ft));
                }
            }
            finally { s_filling.Remove(l_type); }
        }

        static GameObject NewChild(Component p_owner, string p_name)
        {
            var l_go = new GameObject(p_name, false);
            l_go.transform.m_parent = p_owner.transform;
            p_owner.transform.m_children.Add(l_go.transform);
            return l_go;
        }

        internal static IEnumerable<FieldInfo> SerializedFields(Type p_type)
        {
            for (Type t = p_type; t != null && t != typeof(Object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || (f.Attributes & FieldAttributes.NotSerialized) != 0) continue;
                    // The field's type is not checked. A field of a type Unity does not serialize,
                    // such as a Dictionary, is still copied on Instantiate here, while Unity's
                    // clone would leave it at its initializer value.
                    if (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) yield return f;
                }
        }

        // ---------------------------------------------------------------- Instantiate

        internal static GameObject Clone(GameObject p_source, Transform p_parent, Dictionary<Object, Object> p_map)
        {
            var l_pairs = new List<(Component, Component)>();
            FillTree(p_source);
            GameObject l_clone = CloneTree(p_source, p_map, l_pairs);
            l_clone.name = p_source.name + "(Clone)";
            foreach ((Component l_from, Component l_to) in l_pairs) CopySerializedFields(l_from, l_to, p_map);
            l_clone.transform.m_parent = p_parent;
            if (p_parent != null) p_parent.m_children.Add(l_clone.transform);
            else s_roots.Add(l_clone);
            foreach (GameObject g in Subtree(l_clone))
                foreach (MonoBehaviour l_mb in g.m_components.OfType<MonoBehaviour>())
                    s_behaviours.Add(l_mb);
            if (l_clone.activeInHierarchy) HierarchyActiveChanged(l_clone, true);
            return l_clone;
        }

        /// <summary>A prefab's references exist before it is cloned, so a clone made under an inactive parent has them too.</summary>
        static void FillTree(GameObject p_go)
        {
            foreach (MonoBehaviour l_mb in p_go.m_components.OfType<MonoBehaviour>().Where(m => !m.m_awoken).ToList()) FillSerializedFields(l_mb);
            foreach (Transform l_child in p_go.transform.m_children.ToList()) FillTree(l_child.gameObject);
        }

        static GameObject CloneTree(GameObject p_source, Dictionary<Object, Object> p_map, List<(Component, Component)> p_pairs)
        {
            var l_go = new GameObject(p_source.name, false);
            l_go.m_activeSelf = p_source.m_activeSelf;
            l_go.tag = p_source.tag;
            p_map[p_source] = l_go;
            p_map[p_source.transform] = l_go.transform;
            p_pairs.Add((p_source.transform, l_go.transform));
            foreach (Component c in p_source.m_components.Skip(1).Where(c => !c.m_destroyed))
            {
                var l_copy = (Component)Activator.CreateInstance(c.GetType());
                l_copy.m_gameObject = l_go;
                l_go.m_components.Add(l_copy);
                if (c is Behaviour b) ((Behaviour)l_copy).enabled = b.enabled;
                p_map[c] = l_copy;
                p_pairs.Add((c, l_copy));
            }
            foreach (Transform l_child in p_source.transform.m_children)
            {
                GameObject l_childClone = CloneTree(l_child.gameObject, p_map, p_pairs);
                l_childClone.transform.m_parent = l_go.transform;
                l_go.transform.m_children.Add(l_childClone.transform);
            }
            return l_go;
        }

        static void CopySerializedFields(object p_from, object p_to, Dictionary<Object, Object> p_map)
        {
            foreach (FieldInfo f in SerializedFields(p_from.GetType()))
                f.SetValue(p_to, CopyValue(f.GetValue(p_from), p_map));
        }

        static object CopyValue(object p_value, Dictionary<Object, Object> p_map)
        {
            switch (p_value)
            {
                case null:
                    return null;
                case Object o:
                    return p_map.TryGetValue(o, out Object l_mapped) ? l_mapped : o;
                case UnityEventBase e:
                    return e.CloneFor(p_map);
                case string _:
                    return p_value;
                case IList l:
                    Type t = p_value.GetType();
                    if (t.IsArray)
                    {
                        var a = (Array)l;
                        var l_array = Array.CreateInstance(t.GetElementType(), a.Length);
                        for (int i = 0; i < a.Length; i++) l_array.SetValue(CopyValue(a.GetValue(i), p_map), i);
                        return l_array;
                    }
                    var l_list = (IList)Activator.CreateInstance(t);
                    foreach (object x in l) l_list.Add(CopyValue(x, p_map));
                    return l_list;
            }
            Type l_type = p_value.GetType();
            if (l_type.IsClass && l_type.IsDefined(typeof(SerializableAttribute), false))
            {
                object l_copy = Activator.CreateInstance(l_type);
                CopySerializedFields(p_value, l_copy, p_map);
                return l_copy;
            }
            return p_value;
        }

        // ---------------------------------------------------------------- Destroy

        internal static void Destroy(Object p_obj)
        {
            if (!ReferenceEquals(p_obj, null) && !p_obj.m_destroyed && !s_pendingDestroy.Contains(p_obj))
                s_pendingDestroy.Add(p_obj);
        }

        static void DestroyNow(Object p_obj)
        {
            if (p_obj.m_destroyed) return;
            GameObject l_go = p_obj as GameObject;
            if (l_go == null)
            {
                var c = (Component)p_obj;
                if (c is MonoBehaviour mb) DestroyBehaviour(mb);
                c.gameObject.m_components.Remove(c);
                c.m_destroyed = true;
                return;
            }
            List<GameObject> l_all = Subtree(l_go).ToList();
            l_all.Reverse();
            foreach (GameObject g in l_all)
            {
                foreach (MonoBehaviour mb in g.m_components.OfType<MonoBehaviour>().ToList()) DestroyBehaviour(mb);
                foreach (Component c in g.m_components) c.m_destroyed = true;
                g.m_destroyed = true;
            }
            Transform l_t = l_go.transform;
            if (l_t.m_parent != null) l_t.m_parent.m_children.Remove(l_t);
            else s_roots.Remove(l_go);
        }

        static void DestroyBehaviour(MonoBehaviour p_mb)
        {
            Deactivate(p_mb);
            if (p_mb.m_awoken) Send(p_mb, "OnDestroy");
            StopCoroutines(p_mb);
            s_behaviours.Remove(p_mb);
            s_pendingStart.Remove(p_mb);
        }

        // ---------------------------------------------------------------- coroutines

        sealed class CoroutineState
        {
            public MonoBehaviour Owner;
            public Coroutine Handle;
            public readonly Stack<IEnumerator> Stack = new Stack<IEnumerator>();
            public object Waiting;
            public float WakeTime;

            public bool Ready()
            {
                switch (Waiting)
                {
                    case WaitForSeconds _: return Time.time >= WakeTime;
                    case Coroutine c: return c.m_done;
                    case AsyncOperation op: return op.isDone;
                    // Any other yielded value, null included, resumes on the next frame's
                    // coroutine pass. Unity gives some instructions other timings, such as the end
                    // of the same frame for WaitForEndOfFrame.
                    default: return true;
                }
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour p_owner, IEnumerator p_routine)
        {
            var l_state = new CoroutineState { Owner = p_owner, Handle = new Coroutine() };
            l_state.Stack.Push(p_routine);
            s_coroutines.Add(l_state);
            Step(l_state);
            return l_state.Handle;
        }

        internal static void StopCoroutines(MonoBehaviour p_owner)
        {
            foreach (CoroutineState c in s_coroutines.Where(c => c.Owner == (object)p_owner).ToList())
            {
                c.Handle.m_done = true;
                s_coroutines.Remove(c);
            }
        }

        static void Step(CoroutineState p_state)
        {
            while (p_state.Stack.Count > 0)
            {
                IEnumerator l_top = p_state.Stack.Peek();
                bool l_more = false;
                Run(() => l_more = l_top.MoveNext());
                if (!l_more)
                {
                    p_state.Stack.Pop();
                    continue;
                }
                object l_yield = l_top.Current;
                if (l_yield is IEnumerator l_nested)
                {
                    p_state.Stack.Push(l_nested);
                    continue;
                }
                p_state.Waiting = l_yield;
                if (l_yield is WaitForSeconds w) p_state.WakeTime = Time.time + w.m_seconds;
                return;
            }
            p_state.Handle.m_done = true;
            s_coroutines.Remove(p_state);
        }

        // ---------------------------------------------------------------- the frame

        /// <summary>One frame: Start, Update, coroutines, tweens, LateUpdate, end-of-frame Destroy.</summary>
        public static void Frame()
        {
            while (s_pendingStart.Count > 0)
            {
                MonoBehaviour l_mb = s_pendingStart[0];
                s_pendingStart.RemoveAt(0);
                if (l_mb.m_destroyed || l_mb.m_started || !l_mb.isActiveAndEnabled) continue;
                l_mb.m_started = true;
                Send(l_mb, "Start");
            }
            foreach (MonoBehaviour l_mb in s_behaviours.ToList())
                if (l_mb.m_started && !l_mb.m_destroyed && l_mb.isActiveAndEnabled) Send(l_mb, "Update");
            foreach (CoroutineState c in s_coroutines.ToList())
            {
                if (c.Owner.m_destroyed || !c.Owner.isActiveAndEnabled)
                {
                    s_coroutines.Remove(c);
                    continue;
                }
                if (c.Ready()) Step(c);
            }
            Run(() => AfterUpdate?.Invoke());
            foreach (MonoBehaviour l_mb in s_behaviours.ToList())
                if (l_mb.m_started && !l_mb.m_destroyed && l_mb.isActiveAndEnabled) Send(l_mb, "LateUpdate");
            while (s_pendingDestroy.Count > 0)
            {
                Object l_obj = s_pendingDestroy[0];
                s_pendingDestroy.RemoveAt(0);
                DestroyNow(l_obj);
            }
            frameCount++;
            Time.Advance();
        }

        /// <summary>OnApplicationFocus and OnApplicationPause to every live component.</summary>
        public static void SendFocus(bool p_focus)
        {
            foreach (MonoBehaviour l_mb in s_behaviours.ToList())
            {
                if (l_mb.m_destroyed || !l_mb.isActiveAndEnabled) continue;
                if (p_focus) Send(l_mb, "OnApplicationPause", false);
                else Send(l_mb, "OnApplicationFocus", false);
            }
            foreach (MonoBehaviour l_mb in s_behaviours.ToList())
            {
                if (l_mb.m_destroyed || !l_mb.isActiveAndEnabled) continue;
                if (p_focus) Send(l_mb, "OnApplicationFocus", true);
                else Send(l_mb, "OnApplicationPause", true);
            }
        }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal bool m_done;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_seconds;
        public WaitForSeconds(float seconds) { m_seconds = seconds; }
    }

    public class AsyncOperation : YieldInstruction
    {
        public virtual bool isDone { get; protected set; }
    }
}
