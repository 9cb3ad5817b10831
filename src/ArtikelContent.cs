/*
 * Holds the UI objects of one article row (input panel, quantity and description texts, info and
 * change images, button, content panel) together with the row's article, comment and position id.
 * Every member is a plain get/set property over its field, with no logic, checks or defaults.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ArtikelContent
{
    GameObject m_inputPanel;
    TMP_Text m_mengeField;
    TMP_Text m_mengeField2;
    TMP_Text m_bezField;
    Image m_InfoTextImage;
    Image m_ChangeImage;
    Button m_button;
    GameObject m_contentPanel;
    /// <summary>
    /// These data fields are stored next to the UI references; nothing in this class keeps them in
    /// step with the texts shown.
    /// </summary>
    private Artikel m_art;
    private string m_kommentar;
    private string m_pos_id;

    public GameObject InputPanel
    {
        get => m_inputPanel;
        set => m_inputPanel = value;
    }

    public TMP_Text MengeField
    {
        get => m_mengeField;
        set => m_mengeField = value;
    }

    public TMP_Text MengeField2
    {
        get => m_mengeField2;
        set => m_mengeField2 = value;
    }

    public Image InfoTextImage
    {
        get => m_InfoTextImage;
        set => m_InfoTextImage = value;
    }

    public Image ChangeImage
    {
        get => m_ChangeImage;
        set => m_ChangeImage = value;
    }

    public TMP_Text BezField
    {
        get => m_bezField;
        set => m_bezField = value;
    }

    public GameObject ContentPanel
    {
        get => m_contentPanel;
        set => m_contentPanel = value;
    }

    public Button Button { get => m_button;
        set => m_button = value; }

    public Artikel Art
    {
        get => m_art;
        set => m_art = value;
    }

    public string Kommentar
    {
        get => m_kommentar;
        set => m_kommentar = value;
    }

    public string PosId
    {
        get => m_pos_id;
        set => m_pos_id = value;
    }
}
