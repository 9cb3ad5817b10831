/*
 * Fills one delivery summary row with a title and four formatted quantities, and keeps its group
 * id and whether it is a category row, both readable afterwards.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ContentLieferUbHolder : MonoBehaviour
{
    public TMP_Text Title;
    public TMP_Text BestMenge;
    public TMP_Text KKMenge;
    public TMP_Text RetourMenge;
    public TMP_Text ELiefMenge;
    public Button Button;
    private int m_grp_id = 0;
    /// <summary>
    /// Starts true; SetData does not touch it, so only callers of the Visible setter change it.
    /// </summary>
    private bool m_visible = true;
    private bool m_isKategorie=false;
    public void SetData(string p_title, decimal p_bestMenge, decimal p_kkMenge, decimal p_retourMenge, decimal p_eliefMenge, int p_grp_id, bool p_isKategorie)
    {
        this.Title.text = p_title;
        this.BestMenge.text = Utils.FormatNumber(p_bestMenge);
        this.KKMenge.text = Utils.FormatNumber(p_kkMenge);
        this.RetourMenge.text = Utils.FormatNumber(p_retourMenge);
        this.ELiefMenge.text = Utils.FormatNumber(p_eliefMenge);
        m_grp_id = p_grp_id;
        m_isKategorie = p_isKategorie;
    }
    public bool IsKategorie => m_isKategorie;

    public int GrpId { get => m_grp_id; }
    public bool Visible { get => m_visible; set => m_visible = value; }
}
