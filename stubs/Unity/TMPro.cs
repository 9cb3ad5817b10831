// Stand-in of TextMeshPro (TMPro), written from the app's calls: texts, input fields, and the
// <link> tags of a text. With no rendering, a tap on a text "hits" the link the player points at.
using System;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TMPro
{
    [Flags]
    public enum FontStyles { Normal = 0, Bold = 1, Italic = 2, Underline = 4 }

    public class TMP_Text : MaskableGraphic
    {
        [SerializeField] string m_text = "";
        [SerializeField] FontStyles m_fontStyle;
        [SerializeField] Color32 m_faceColor = Color.white;

        public virtual string text { get { return m_text; } set { m_text = value ?? ""; } }
        public FontStyles fontStyle { get { return m_fontStyle; } set { m_fontStyle = value; } }
        public Color32 faceColor { get { return m_faceColor; } set { m_faceColor = value; } }

        public void SetText(string sourceText) { text = sourceText; }

        public TMP_TextInfo textInfo
        {
            get
            {
                // A new object is parsed from the text's link tags on each read, unlike TextMesh
                // Pro, which keeps one text info filled when the text is laid out.
                return new TMP_TextInfo
                {
                    linkInfo = Regex.Matches(m_text, "<link=\"?([^\">]*)\"?>")
                        .Select(m => new TMP_LinkInfo(m.Groups[1].Value)).ToArray()
                };
            }
        }
    }

    public class TextMeshProUGUI : TMP_Text { }

    public class TMP_TextInfo
    {
        public TMP_LinkInfo[] linkInfo = new TMP_LinkInfo[0];
    }

    public struct TMP_LinkInfo
    {
        readonly string m_id;
        public TMP_LinkInfo(string id) { m_id = id; }
        public string GetLinkID() { return m_id; }
    }

    public static class TMP_TextUtilities
    {
        /// <summary>The link a tap points at: set by the player ("link n"), the first by default.</summary>
        public static int PointedLink = 0;

        public static int FindIntersectingLink(TMP_Text text, Vector3 position, Camera camera)
        {
            // Position and camera are ignored, unlike TextMesh Pro, which tests them against each
            // link's geometry on screen.
            return PointedLink < text.textInfo.linkInfo.Length ? PointedLink : -1;
        }
    }

    public class TMP_InputField : Selectable
    {
        [Serializable] public class SelectionEvent : UnityEvent<string> { }
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }

        [SerializeField] string m_Text = "";
        [SerializeField] SelectionEvent m_OnSelect = new SelectionEvent();
        [SerializeField] OnChangeEvent m_OnValueChanged = new OnChangeEvent();

        public string text { get { return m_Text; } set { m_Text = value ?? ""; } }
        public SelectionEvent onSelect { get { return m_OnSelect; } set { m_OnSelect = value; } }
        public OnChangeEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }
    }
}
