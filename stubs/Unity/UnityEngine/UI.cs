// Stand-in of Unity's uGUI (UnityEngine.UI) and event system (UnityEngine.EventSystems), written
// from the app's calls. There is no rendering and no layout engine: components keep their values,
// buttons and toggles raise their events.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour { }

    public interface IEventSystemHandler { }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
        public Vector2 position { get; set; }
    }

    public class EventSystem : UIBehaviour
    {
        public static EventSystem current { get; set; }
        public GameObject currentSelectedGameObject { get; private set; }

        void Awake() { current = this; }

        /// <summary>
        /// Only stores the object in this stub; Unity's SetSelectedGameObject also sends a deselect
        /// event to the previous object and a select event to the new one, and neither overload
        /// here does.
        /// </summary>
        public void SetSelectedGameObject(GameObject selected) { currentSelectedGameObject = selected; }
        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer) { currentSelectedGameObject = selected; }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : UIBehaviour
    {
        [SerializeField] Color m_Color = Color.white;
        public virtual Color color { get { return m_Color; } set { m_Color = value; } }
    }

    public class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        [SerializeField] Sprite m_Sprite;
        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
    }

    public class RawImage : MaskableGraphic
    {
        [SerializeField] Texture m_Texture;
        public Texture texture { get { return m_Texture; } set { m_Texture = value; } }
    }

    public class Selectable : UIBehaviour
    {
        [SerializeField] bool m_Interactable = true;
        public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }

        /// <summary>The button's own Image (its target graphic), made on first use.</summary>
        public Image image { get { return GetComponent<Image>() ?? gameObject.AddComponent<Image>(); } }

        /// <summary>
        /// Does nothing in this stub, where Unity's Select makes this object the current event
        /// system's selected object.
        /// </summary>
        public virtual void Select() { }
    }

    public class Button : Selectable
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }

        [SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
        public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }
    }

    public class Toggle : Selectable
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }

        [SerializeField] bool m_IsOn;
        public ToggleEvent onValueChanged = new ToggleEvent();

        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                if (m_IsOn == value) return;
                m_IsOn = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class ScrollRect : UIBehaviour
    {
        public RectTransform content;
        public RectTransform viewport;
        [SerializeField] float m_VerticalNormalizedPosition = 1;

        /// <summary>1 is the top of the list, 0 the end.</summary>
        public float verticalNormalizedPosition
        {
            // In this stub this is a plain stored value, clamped to 0..1 when set; in Unity the
            // value is derived from the content and viewport bounds, and setting it moves the
            // content.
            get { return m_VerticalNormalizedPosition; }
            set { m_VerticalNormalizedPosition = Math.Clamp(value, 0f, 1f); }
        }

        protected virtual void LateUpdate() { }
    }

    [Serializable]
    public class RectOffset
    {
        public int left, right, top, bottom;
    }

    public abstract class LayoutGroup : UIBehaviour
    {
        [SerializeField] RectOffset m_Padding = new RectOffset();
        public RectOffset padding { get { return m_Padding; } set { m_Padding = value; } }
    }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        [SerializeField] float m_Spacing;
        public float spacing { get { return m_Spacing; } set { m_Spacing = value; } }
    }

    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup { }

    /// <summary>
    /// Stacks its active children downwards from its own position: each child's position is its
    /// lower edge. As in Unity, the layout is rebuilt only when the children or their heights
    /// change, so positions set by code stay until then.
    /// </summary>
    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
        string m_laidOut;

        void LateUpdate()
        {
            var l_key = new System.Text.StringBuilder();
            foreach (Transform c in transform)
                l_key.Append(c.GetInstanceID()).Append(c.gameObject.activeSelf ? '+' : '-').Append(((RectTransform)c).rect.height).Append(';');
            if (l_key.ToString() == m_laidOut) return;
            m_laidOut = l_key.ToString();
            float y = transform.position.y - padding.top;
            foreach (Transform c in transform)
            {
                if (!c.gameObject.activeSelf) continue;
                y -= ((RectTransform)c).rect.height;
                c.position = new Vector3(c.position.x, y, 0);
                y -= spacing;
            }
        }
    }

    public static class LayoutUtility
    {
        /// <summary>Without a layout engine the preferred height is the height the code gave.</summary>
        public static float GetPreferredHeight(RectTransform rect) { return rect.rect.height; }
    }
}
