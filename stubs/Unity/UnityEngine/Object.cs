// Stand-in of Unity's object model (UnityEngine.Object, GameObject, Component, Behaviour,
// MonoBehaviour, Transform, RectTransform), written from the app's calls. Objects live in a scene
// held by Engine; messages (Awake, OnEnable, Start, Update, ...) are sent by Engine.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        static int s_nextId;
        internal bool m_destroyed;
        readonly int m_id = ++s_nextId;
        string m_name = "";

        public virtual string name { get { return m_name; } set { m_name = value; } }

        public int GetInstanceID() { return m_id; }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.m_destroyed; }

        public static bool operator ==(Object a, Object b)
        {
            bool l_a = IsNull(a), l_b = IsNull(b);
            if (l_a || l_b) return l_a && l_b;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static implicit operator bool(Object o) { return !IsNull(o); }

        public override bool Equals(object other) { return ReferenceEquals(this, other); }

        public override int GetHashCode() { return m_id; }

        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return Instantiate(original, parent, false);
        }

        /// <summary>
        /// instantiateInWorldSpace is ignored in this stub; in Unity it decides whether the clone
        /// keeps its world position or its local one under the new parent.
        /// </summary>
        public static T Instantiate<T>(T original, Transform parent, bool instantiateInWorldSpace) where T : Object
        {
            GameObject l_source = original is GameObject g ? g : ((Component)(Object)original).gameObject;
            var l_map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject l_clone = Engine.Clone(l_source, parent, l_map);
            if (original is GameObject) return (T)(Object)l_clone;
            return (T)l_map[original];
        }

        public static void Destroy(Object obj) { Engine.Destroy(obj); }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_components = new List<Component>();
        internal bool m_activeSelf = true;
        public string tag = "Untagged";

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, true) { }

        internal GameObject(string name, bool register)
        {
            this.name = name;
            // Every GameObject in this stub starts with a RectTransform, where Unity gives a new
            // GameObject a plain Transform.
            var l_rt = new RectTransform();
            l_rt.m_gameObject = this;
            m_components.Add(l_rt);
            if (register) Engine.s_roots.Add(this);
        }

        public Transform transform { get { return (Transform)m_components[0]; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return m_activeSelf; } }

        public bool activeInHierarchy
        {
            get
            {
                if (m_destroyed || !m_activeSelf) return false;
                Transform l_parent = transform.parent;
                return l_parent == null || l_parent.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value) { Engine.SetActive(this, value); }

        public T GetComponent<T>()
        {
            foreach (Component c in m_components)
                if (c is T t && !c.m_destroyed) return t;
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            return m_components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.m_destroyed);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            var l_comp = (Component)Activator.CreateInstance(type);
            l_comp.m_gameObject = this;
            m_components.Add(l_comp);
            Engine.OnComponentAdded(l_comp);
            return l_comp;
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            // A tag that is not defined gives null in this stub, unlike Unity, which throws.
            return Engine.AllObjects().FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);
        }
    }

    public class Component : Object
    {
        internal GameObject m_gameObject;

        public GameObject gameObject { get { return m_gameObject; } }
        public Transform transform { get { return m_gameObject.transform; } }
        public override string name { get { return m_gameObject.name; } set { m_gameObject.name = value; } }
        public string tag { get { return m_gameObject.tag; } set { m_gameObject.tag = value; } }

        public T GetComponent<T>() { return m_gameObject.GetComponent<T>(); }
        public Component GetComponent(Type type) { return m_gameObject.GetComponent(type); }
    }

    public class Behaviour : Component
    {
        bool m_enabled = true;

        public bool enabled
        {
            get { return m_enabled; }
            set
            {
                if (m_enabled == value) return;
                m_enabled = value;
                Engine.OnEnabledChanged(this);
            }
        }

        public bool isActiveAndEnabled { get { return m_enabled && gameObject != null && gameObject.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool m_awoken, m_started, m_enableSent;

        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }

        public void StopAllCoroutines() { Engine.StopCoroutines(this); }
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform m_parent;
        internal readonly List<Transform> m_children = new List<Transform>();
        Vector3 m_position;

        public Transform parent
        {
            get { return m_parent; }
            set { SetParent(value); }
        }

        public void SetParent(Transform p_parent) { SetParent(p_parent, true); }

        /// <summary>
        /// worldPositionStays is ignored and only the hierarchy changes, where Unity adjusts the
        /// local position when it is true so that the world position stays the same.
        /// </summary>
        public void SetParent(Transform p_parent, bool worldPositionStays) { Engine.SetParent(gameObject, p_parent); }

        public int childCount { get { return m_children.Count; } }

        public Transform GetChild(int index) { return m_children[index]; }

        public IEnumerator GetEnumerator()
        {
            for (int i = 0; i < m_children.Count; i++) yield return m_children[i];
        }

        /// <summary>
        /// position is a stored value here, not derived from the parents as in Unity, so moving a
        /// parent does not move its children in this stub.
        /// </summary>
        public virtual Vector3 position { get { return m_position; } set { m_position = value; } }

        /// <summary>
        /// Rotate does nothing in this stub; Unity turns the transform.
        /// </summary>
        public void Rotate(Vector3 eulers) { }
    }

    public sealed class RectTransform : Transform
    {
        public enum Axis { Horizontal = 0, Vertical = 1 }

        [SerializeField] Vector2 m_sizeDelta = new Vector2(100, 100);
        [SerializeField] Vector2 m_anchoredPosition;
        [SerializeField] Vector2 m_pivot = new Vector2(0.5f, 0.5f);
        [SerializeField] Vector2 m_anchorMin = new Vector2(0.5f, 0.5f);
        [SerializeField] Vector2 m_anchorMax = new Vector2(0.5f, 0.5f);
        [SerializeField] Vector3 m_worldPosition;

        public Vector2 sizeDelta { get { return m_sizeDelta; } set { m_sizeDelta = value; } }
        public Vector2 anchoredPosition { get { return m_anchoredPosition; } set { m_anchoredPosition = value; } }
        public Vector2 pivot { get { return m_pivot; } set { m_pivot = value; } }
        public Vector2 anchorMin { get { return m_anchorMin; } set { m_anchorMin = value; } }
        public Vector2 anchorMax { get { return m_anchorMax; } set { m_anchorMax = value; } }
        public override Vector3 position { get { return m_worldPosition; } set { m_worldPosition = value; } }

        /// <summary>The rectangle follows sizeDelta: there is no layout engine in the stand-in.</summary>
        public Rect rect
        {
            get { return new Rect(-m_pivot.x * m_sizeDelta.x, -m_pivot.y * m_sizeDelta.y, m_sizeDelta.x, m_sizeDelta.y); }
        }

        public Vector2 offsetMin
        {
            get { return m_anchoredPosition - Vector2.Scale(m_sizeDelta, m_pivot); }
            set
            {
                Vector2 l_offset = value - offsetMin;
                m_sizeDelta -= l_offset;
                m_anchoredPosition += Vector2.Scale(l_offset, Vector2.one - m_pivot);
            }
        }

        public Vector2 offsetMax
        {
            get { return m_anchoredPosition + Vector2.Scale(m_sizeDelta, Vector2.one - m_pivot); }
            set
            {
                Vector2 l_offset = value - offsetMax;
                m_sizeDelta += l_offset;
                m_anchoredPosition += Vector2.Scale(l_offset, m_pivot);
            }
        }

        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            // Unity subtracts the parent's size times the anchors' spread on that axis; this stub
            // sets sizeDelta to size directly, which gives the same result only when the anchors
            // on that axis coincide.
            if (axis == Axis.Vertical) m_sizeDelta = new Vector2(m_sizeDelta.x, size);
            else m_sizeDelta = new Vector2(size, m_sizeDelta.y);
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class HeaderAttribute : Attribute
    {
        public readonly string header;
        public HeaderAttribute(string header) { this.header = header; }
    }
}
