// Stand-in of Doozy UI Manager (Doozy.Engine.UI, Doozy.Engine.Themes), written from the app's
// calls: views that are shown and hidden, popups cloned by name from a database, the popup queue,
// the back button for popups, and the theme variants. Nothing is animated.
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

// Namespaces the app imports but uses nothing from: a namespace exists for `using` only with a type in it.
namespace Doozy.Engine { internal static class NamespaceMarker { } }
namespace Doozy.Engine.Soundy { internal static class NamespaceMarker { } }
namespace Doozy.Engine.Touchy { internal static class NamespaceMarker { } }
namespace Doozy.Engine.Extensions { internal static class NamespaceMarker { } }
namespace Doozy.Engine.Utils.ColorModels { internal static class NamespaceMarker { } }
namespace DDebug { internal static class NamespaceMarker { } }

namespace Doozy.Engine.UI
{
    /// <summary>
    /// A screen: Show and Hide only switch its visibility; its object stays active. An animated Show
    /// is "showing" for the rest of the frame: IsVisible turns true at its end, as after Doozy's animation.
    /// </summary>
    public class UIView : UIBehaviour
    {
        [SerializeField] bool m_visible;
        bool m_showing;

        public bool IsVisible { get { return m_visible; } }

        public void Show(bool instantAction = false)
        {
            if (instantAction) m_visible = true;
            else if (!m_visible) m_showing = true;
        }
        public void Hide(bool instantAction = false) { m_visible = false; m_showing = false; }

        void LateUpdate()
        {
            if (m_showing) m_visible = true;
            m_showing = false;
        }
    }

    public class UIButton : UIBehaviour
    {
        public TextMeshProUGUI TextMeshProLabel;

        public Button Button { get { return GetComponent<Button>() ?? gameObject.AddComponent<Button>(); } }
    }

    [Serializable]
    public class UIPopupContentReferences
    {
        public List<GameObject> Labels = new List<GameObject>();
        public List<UIButton> Buttons = new List<UIButton>();

        public void SetLabelsTexts(params string[] labels)
        {
            for (int i = 0; i < labels.Length && i < Labels.Count; i++)
                Labels[i].GetComponent<TMP_Text>().text = labels[i];
        }

        public void SetButtonsLabels(params string[] labels)
        {
            for (int i = 0; i < labels.Length && i < Buttons.Count; i++)
                Buttons[i].TextMeshProLabel.text = labels[i];
        }

        public void SetButtonsCallbacks(params UnityAction[] callbacks)
        {
            for (int i = 0; i < callbacks.Length && i < Buttons.Count; i++)
            {
                Buttons[i].Button.onClick.RemoveAllListeners();
                Buttons[i].Button.onClick.AddListener(callbacks[i]);
            }
        }
    }

    public class UIPopup : UIBehaviour
    {
        static readonly List<UIPopup> s_visible = new List<UIPopup>();

        public string PopupName = "";
        public bool HideOnBackButton;
        public bool DestroyAfterHide = true;
        public bool AutoHideAfterShow;
        public float AutoHideAfterShowDelay = 3f;
        public UIPopupContentReferences Data = new UIPopupContentReferences();

        bool m_visible;
        float m_autoHideTime;

        static UIPopup()
        {
            UnityEngine.Engine.AfterUpdate += () =>
            {
                UIPopup l_last = LastShownPopup;
                if (l_last != null && l_last.HideOnBackButton && Input.GetKeyDown(KeyCode.Escape)) l_last.Hide();
                foreach (UIPopup p in s_visible.ToList())
                    if (p.AutoHideAfterShow && Time.time >= p.m_autoHideTime) p.Hide();
            };
        }

        /// <summary>Popups in the order they were shown; the last one is in front.</summary>
        public static IReadOnlyList<UIPopup> VisiblePopups { get { return s_visible.Where(p => p != null).ToList(); } }
        public static UIPopup LastShownPopup { get { return VisiblePopups.LastOrDefault(); } }
        public static bool AnyPopupVisible { get { return VisiblePopups.Count > 0; } }

        public bool IsVisible { get { return m_visible; } }

        /// <summary>Raised when a popup shows (the player logs what it tells the user).</summary>
        public static event Action<UIPopup> Shown;

        public static UIPopup GetPopup(string popupName) { return UIPopupManager.GetPopup(popupName); }

        public void Show(bool instantAction = false)
        {
            m_visible = true;
            s_visible.Remove(this);
            s_visible.Add(this);
            m_autoHideTime = Time.time + AutoHideAfterShowDelay;
            Shown?.Invoke(this);
        }

        public void Hide(bool instantAction = false)
        {
            if (!m_visible) return;
            m_visible = false;
            s_visible.Remove(this);
            UIPopupManager.OnHidden(this);
            if (DestroyAfterHide) Destroy(gameObject);
        }

        void OnDestroy()
        {
            s_visible.Remove(this);
            UIPopupManager.OnHidden(this);
        }

        internal static void Reset() { s_visible.Clear(); }
    }

    public class UIPopupDatabase
    {
        readonly Dictionary<string, GameObject> m_prefabs = new Dictionary<string, GameObject>();

        public void Add(string popupName, GameObject prefab) { m_prefabs[popupName] = prefab; }
        public GameObject Get(string popupName) { return m_prefabs.TryGetValue(popupName, out GameObject p) ? p : null; }
        public void Clear() { m_prefabs.Clear(); }
    }

    public static class UIPopupManager
    {
        static readonly List<UIPopup> s_queue = new List<UIPopup>();
        static UIPopup s_current;
        static GameObject s_canvas;

        public static readonly UIPopupDatabase PopupDatabase = new UIPopupDatabase();

        /// <summary>Forgets the popups and the queue (a new scene is built).</summary>
        public static void Reset()
        {
            s_queue.Clear();
            s_current = null;
            s_canvas = null;
            PopupDatabase.Clear();
            UIPopup.Reset();
        }

        /// <summary>A new clone of the popup registered under that name, hidden; null if unknown.</summary>
        public static UIPopup GetPopup(string popupName)
        {
            GameObject l_prefab = PopupDatabase.Get(popupName);
            if (l_prefab == null) return null;
            if (s_canvas == null) s_canvas = new GameObject("PopupCanvas");
            UIPopup l_popup = UnityEngine.Object.Instantiate(l_prefab, s_canvas.transform).GetComponent<UIPopup>();
            l_popup.PopupName = popupName;
            return l_popup;
        }

        public static void AddToQueue(UIPopup popup, bool instantAction = false)
        {
            if (popup == null) return;
            s_queue.Add(popup);
            if (s_current == null) ShowNext();
        }

        static void ShowNext()
        {
            s_queue.RemoveAll(p => p == null);
            if (s_queue.Count == 0) return;
            s_current = s_queue[0];
            s_current.Show();
        }

        public static void ClearQueue(bool instantAction = false)
        {
            List<UIPopup> l_queued = s_queue.ToList();
            UIPopup l_current = s_current;
            s_queue.Clear();
            s_current = null;
            if (l_current != null) l_current.Hide(instantAction);
            foreach (UIPopup p in l_queued)
                if (p != null && p != l_current && p.DestroyAfterHide) UnityEngine.Object.Destroy(p.gameObject);
        }

        public static bool IsInQueue(string popupName) { return s_queue.Any(p => p != null && p.PopupName == popupName); }

        public static void RemoveFromQueue(string popupName, bool showNextInQueue = true)
        {
            s_queue.RemoveAll(p => p == null || p.PopupName == popupName);
            if (s_current != null && s_current.PopupName == popupName) s_current = null;
            if (showNextInQueue && s_current == null) ShowNext();
        }

        public static bool HideCurrentVisiblePopup(bool instantAction = false)
        {
            if (s_current == null) return false;
            s_current.Hide(instantAction);
            return true;
        }

        internal static void OnHidden(UIPopup p_popup)
        {
            s_queue.Remove(p_popup);
            if (ReferenceEquals(p_popup, s_current))
            {
                s_current = null;
                ShowNext();
            }
        }
    }
}

namespace Doozy.Engine.Themes
{
    public class ThemeVariantData
    {
        public string VariantName;
        public List<Color> Colors = new List<Color>();
    }

    /// <summary>The theme variants (e.g. "Light", "Dark") with their colours; one is active.</summary>
    public class ThemeManager : MonoBehaviour
    {
        public List<ThemeVariantData> Variants = new List<ThemeVariantData>();

        public ThemeVariantData ActiveVariant { get; private set; }

        public ThemeVariantData GetVariant(string variantName) { return Variants.FirstOrDefault(v => v.VariantName == variantName); }

        public void ActivateVariant(string variantName) { ActiveVariant = GetVariant(variantName) ?? ActiveVariant; }
    }
}
