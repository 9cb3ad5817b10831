/*
 * Plain data holder for one summary line: title, count, value, three extra counts defaulting to 0,
 * and two ids.
 */
using UnityEngine;
using UnityEngine.UI;

public class SummeContent 
{
    private int m_grp_id=0;
    private int m_id = 0;
    private string m_title;
    private decimal m_anzahl;
    private decimal m_wert;
    private decimal m_anzahl2 = 0;
    private decimal m_anzahl3 = 0;
    private decimal m_anzahl4 = 0;
    /// <summary>
    /// Id reads and writes m_grp_id, while Id2 reads and writes m_id.
    /// </summary>
    public int Id { get => m_grp_id; set => m_grp_id = value; }
    public int Id2 { get => m_id; set => m_id = value; }
    public string Title { get => m_title; set => m_title = value; }
    public decimal Anzahl { get => m_anzahl; set => m_anzahl = value; }
    public decimal Wert { get => m_wert; set => m_wert = value; }
    public decimal Anzahl2 { get => m_anzahl2; set => m_anzahl2 = value; }
    public decimal Anzahl3 { get => m_anzahl3; set => m_anzahl3 = value; }
    public decimal Anzahl4 { get => m_anzahl4; set => m_anzahl4 = value; }
}
