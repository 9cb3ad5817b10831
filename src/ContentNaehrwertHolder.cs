using TMPro;
using UnityEngine;

/// <summary>
/// Row of one nutrition value: label, and amount with its unit.
/// </summary>
public class ContentNaehrwertHolder : MonoBehaviour
{
    public TMP_Text Bezeichnung;
    public TMP_Text Menge;

    public void SetData(string p_label, string p_menge, string p_einheit)
    {
        Bezeichnung.text = p_label;
        Menge.text = p_menge + p_einheit;
    }
}
