using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Row of an article's allergens: the icon of each one (the Image named "Bild_" + its AlgKzId) and
/// their names, traces marked "(Spuren)".
/// </summary>
public class ContentNaehrwertBilderHolder : MonoBehaviour
{
    public List<Image> Bilder;
    public TMP_Text Bezeichnung;

    /// <summary>
    /// Returns false when there is no allergen to show; entries with AllgId -1 ("keine") are
    /// skipped.
    /// </summary>
    public bool SetData(List<ArtikelAllg> p_listAllergie)
    {
        List<string> l_namen = new List<string>();
        foreach (Image l_bild in Bilder)
        {
            l_bild.gameObject.SetActive(false);
        }
        foreach (ArtikelAllg l_allg in p_listAllergie)
        {
            if (l_allg.AllgId == -1)
            {
                continue;
            }
            foreach (Image l_bild in Bilder)
            {
                if (l_bild.name == "Bild_" + Utils.StringParse(l_allg.AlgKzId))
                {
                    l_bild.gameObject.SetActive(true);
                }
            }
            if (l_allg.AllgKzSpuren)
            {
                l_namen.Add(l_allg.AllgBez + " (Spuren)");
            }
            else
            {
                l_namen.Add(l_allg.AllgBez);
            }
        }
        Bezeichnung.text = string.Join(", ", l_namen);
        return l_namen.Count > 0;
    }
}
