using TMPro;
using UnityEngine;

/// <summary>
/// Header or text row of the article details.
/// </summary>
public class ContentArtikelStammHolder : MonoBehaviour
{
    public TMP_Text Bezeichnung;

    public void SetData(string p_text)
    {
        Bezeichnung.text = p_text;
    }
}
