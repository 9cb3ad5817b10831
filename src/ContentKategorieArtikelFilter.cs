using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Header row of a filter category with the number of chosen entries.
/// </summary>
public class ContentKategorieArtikelFilter : MonoBehaviour
{
    public TMP_Text Bezeichnung;
    public TMP_Text Anzahl;
    public Button Button;
    private int m_function;
    private int m_anzahl;

    public void SetData(int p_function, string p_text, int p_anzahl)
    {
        m_function = p_function;
        Bezeichnung.text = p_text;
        m_anzahl = p_anzahl;
        setAnzahlText();
    }

    public void SetAnzahl(bool p_plus)
    {
        if (p_plus)
        {
            m_anzahl += 1;
        }
        else
        {
            m_anzahl -= 1;
        }
        setAnzahlText();
    }

    public void ResetAnzahl()
    {
        m_anzahl = 0;
        setAnzahlText();
    }

    private void setAnzahlText()
    {
        if (m_anzahl == 0)
        {
            Anzahl.gameObject.SetActive(false);
            return;
        }
        Anzahl.text = Utils.StringParse(m_anzahl);
        Anzahl.gameObject.SetActive(true);
    }

    public int Function { get => m_function; }
}
