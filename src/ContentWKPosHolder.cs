/*
 * Fills one cart position row the same way as the category row, and also tracks a group id and a
 * visibility flag.
 */
using Doozy.Engine.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ContentWKPosHolder : MonoBehaviour
{
    public TMP_Text Title;
    public TMP_Text Anzahl;
    public TMP_Text Wert;
    public Button Button;
    private int m_grp_id;
    /// <summary>
    /// False until SetData runs; SetData sets it true and the Visible setter lets callers change
    /// it.
    /// </summary>
    private bool m_visible=false;
    public void SetData(string p_title, decimal p_anzahl, decimal p_wert, int p_grp_id)
    {
        this.Title.text = p_title;
        // Whole counts show without decimals via N0, others in the shared quantity format.
        if (p_anzahl == decimal.Floor(p_anzahl))
        {
            this.Anzahl.text = p_anzahl.ToString("N0");
        }
        else
        {
            this.Anzahl.text = p_anzahl.ToString(DALSALINConstant.MengeFormat);
        }
        this.Wert.text = p_wert.ToString(DALSALINConstant.PreisFormat) + DALSALINConstant.CurrentUser.Waer_Kurz;
        m_grp_id = p_grp_id;
        m_visible = true;
        if (!DALSALINConstant.CurrentUser.KzPreisAnzeigen)
        {
            this.Wert.gameObject.SetActive(false);
        }
    }

    public bool Visible { get => m_visible; set => m_visible = value; }
    public int GrpId { get => m_grp_id; }
}
