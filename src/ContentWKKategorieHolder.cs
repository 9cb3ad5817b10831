/*
 * Fills one cart category row with title, count and value, and keeps its group id.
 */
using Doozy.Engine.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ContentWKKategorieHolder : MonoBehaviour
{
    public TMP_Text Title;
    public TMP_Text Anzahl;
    public TMP_Text Wert;
    public Button Button;
 
    private int m_grp_id;
    public void SetData(string p_title, decimal p_anzahl, decimal p_wert, int p_grp_id)
    {
        this.Title.text = p_title;
        // Whole counts use N0 without decimals, so 3.00 shows as 3; fractional ones such as 2.5
        // use the shared quantity format.
        if(p_anzahl == decimal.Floor(p_anzahl))
        {
            this.Anzahl.text = p_anzahl.ToString("N0");
        }
        else
        {
            this.Anzahl.text = p_anzahl.ToString(DALSALINConstant.MengeFormat);
        }
        m_grp_id = p_grp_id;
        this.Wert.text = p_wert.ToString(DALSALINConstant.PreisFormat) + DALSALINConstant.CurrentUser.Waer_Kurz;
        // The value is hidden when the user may not see prices.
        if (!DALSALINConstant.CurrentUser.KzPreisAnzeigen)
        {
            this.Wert.gameObject.SetActive(false);
        }
    }
}
