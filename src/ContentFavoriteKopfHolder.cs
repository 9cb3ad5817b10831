/*
 * Displays a favorites header row. SetData stores a type, id, label, index, total quantity and
 * sequence, then writes the label and the formatted total into the two text fields. Only the id
 * and label are read back.
 */
using Newtonsoft.Json;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ContentFavoriteKopfHolder : MonoBehaviour
{
    public TMP_Text Bezeichnung;
    public TMP_Text Menge;
    public Image Sort_Image;
    private string m_id = "";
    private string m_bez = "";
    private string m_typ;
    private int m_index = 0;
    private decimal m_gesamtmenge = 0;
    private int m_sequenz = 0;
    public Button Button;
    public void SetData(string p_typ, string p_id, string p_bez, int p_index, decimal p_gesamtMenge, int p_sequenz)
    {
        m_typ = p_typ;
        m_id = p_id;
        m_bez = p_bez;
        m_gesamtmenge = p_gesamtMenge;
        m_index = p_index;
        m_sequenz = p_sequenz;
        setText();
    }
    /// <summary>
    /// Shows exactly one of the two: true hides the quantity text and shows the sort icon, false
    /// does the reverse.
    /// </summary>
    public void SetSortImageVisible(bool p_visible)
    {
        Menge.gameObject.SetActive(!p_visible);
        Sort_Image.gameObject.SetActive(p_visible);
    }
    /// <summary>
    /// Updates only the label; the stored total and its text stay as they were.
    /// </summary>
    public void SetBez(string p_bez)
    {
        m_bez = p_bez;
        Bezeichnung.text = m_bez;
    }
    private void setText()
    {
        Bezeichnung.text = m_bez;
        Menge.text = Utils.FormatNumber(m_gesamtmenge);
    }

    public string getID() {
        return m_id;
    }
    public string getBez()
    {
        return m_bez;
    }
}
