using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Filter row of one article group, checked or not.
/// </summary>
public class ContentArtikelGruppeHolder : MonoBehaviour
{
    public TMP_Text Bezeichnung;
    public Image CheckImage;
    public Button Button;
    private string m_id;
    private bool m_checked;

    public void SetData(string p_id, string p_text, bool p_checked)
    {
        m_id = p_id;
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
}
