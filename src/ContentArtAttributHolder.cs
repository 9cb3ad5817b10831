using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Filter row of one other attribute (Detail "SA", "ZD", "VEGE", "ALKOHOL" or "BIO"), checked or
/// not.
/// </summary>
public class ContentArtAttributHolder : MonoBehaviour
{
    public TMP_Text Bezeichnung;
    public Image CheckImage;
    public Button Button;
    private string m_id;
    private string m_detail;
    private bool m_checked;

    public void SetData(string p_id, string p_text, bool p_checked, string p_detail)
    {
        m_id = p_id;
        m_detail = p_detail;
        Bezeichnung.text = p_text;
        SetCheck(p_checked);
    }

    public void SetCheck(bool p_checked)
    {
        m_checked = p_checked;
        if (m_checked)
        {
            CheckImage.sprite = Resources.Load("checksquare", typeof(Sprite)) as Sprite;
        }
        else
        {
            CheckImage.sprite = Resources.Load("square", typeof(Sprite)) as Sprite;
        }
    }

    public bool isChecked()
    {
        return m_checked;
    }

    public string ID { get => m_id; }
    public string Detail { get => m_detail; }
}
