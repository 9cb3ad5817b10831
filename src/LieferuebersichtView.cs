/*
 * Shows a day's movements for the current user's connected component, as one collapsible row per
 * article group followed by its article rows. Show and SetDate ask DbManager for that date's
 * "BEST" data. The result arrives through SetBeweKopf and then setBewePos, which either clears the
 * list or calls Refresh. Refresh reads the stored header for its status line, so the header must
 * come first. It sums quantities per group and per article by movement kind, builds the rows and
 * writes the totals; category clicks and the expand button only change which article rows are
 * active.
 */
using Doozy.Engine.UI;
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class LieferuebersichtView : MonoBehaviour
{

    /// <summary>
    /// Static handle to the live view, set in Awake and cleared in OnDestroy.
    /// </summary>
    public static LieferuebersichtView Instance;
    public TMP_Text Datum;
    public TMP_Text Info;
    public TMP_Text Info2;
    public TMP_Text Info3;
    public TMP_Text Info4;

    public Button ExpandButton;

    public Transform ContentList;
    public GameObject ContentKategoriePrefab;
    public GameObject ContentPositionPrefab;

    /// <summary>
    /// The day being shown; every reload and the header id are built from it.
    /// </summary>
    DateTime m_datum;
    /// <summary>
    /// State of the expand-all toggle; true means article rows are shown.
    /// </summary>
    bool m_allExpand = true;

    BeweKopf m_bestKopf;
    /// <summary>
    /// Positions sorted by article name; the sort is deferred, so it runs when Refresh enumerates
    /// them.
    /// </summary>
    IOrderedEnumerable<BewePos> m_bestPos;

    
    /// <summary>
    /// One entry per article group, keyed by the group id in Id.
    /// </summary>
    List<SummeContent> m_list_grp;
    /// <summary>
    /// One entry per article, with the group id in Id and the article id in Id2, so article rows
    /// can be matched to their group.
    /// </summary>
    List<SummeContent> m_list_art;

    public ScrollRect ScrollView;

    private void Awake()
    {
        Instance = this;
    }

    private void OnDestroy()
    {
        Instance = null;
    }

    private void Update()
    {
        if(UIPopup.AnyPopupVisible == false)
        {
            // Escape only goes back while no popup is open and this view is visible; mouse-wheel
            // scrolling is likewise handled only while no popup is visible.
            if(Input.GetKeyDown(KeyCode.Escape) && ViewManager.Instance.LieferuebersichtView.IsVisible)
            {
                zurueckClick();
            }

            ViewManager.doMouseWheel(ViewManager.Instance.LieferuebersichtView, ScrollView);
        }
    }

    public void Show()
    {

        m_datum = DateTime.Today;
        Datum.text = Utils.getTagBez(m_datum.DayOfWeek) + " " + m_datum.ToShortDateString();

        // The flag is raised while this view is open and lowered again in zurueckClick.
        DALSALINConstant.In_Lieferuebersicht = true;
        ViewManager.Instance.HauptMenuView.Hide();
        ViewManager.Instance.LieferuebersichtView.Show();

        // Requests movements of kind "BEST" for the user's connected component type and id,
        // passing the date formatted by Utils.ToDEShortDateSting.
        DbManager.Instance.getBewegung("BEST", DALSALINConstant.CurrentUser.ConnectKompTyp, DALSALINConstant.CurrentUser.ConnectKompId, Utils.ToDEShortDateSting(m_datum));

    }

    public void OnDateClick()
    {
        DatePickerController.Instance.showPopup(m_datum.ToShortDateString(),"");
    }

    /// <summary>
    /// Changes the day and reloads; PreviousClick and NextClick call it with one day less or one
    /// day more.
    /// </summary>
    public void SetDate(DateTime p_datum)
    {
        m_datum = p_datum;
        Datum.text = Utils.getTagBez(m_datum.DayOfWeek) + " " + m_datum.ToShortDateString();

        DbManager.Instance.getBewegung("BEST", DALSALINConstant.CurrentUser.ConnectKompTyp, DALSALINConstant.CurrentUser.ConnectKompId, Utils.ToDEShortDateSting(m_datum));
    }

    public void PreviousClick()
    {
        SetDate(m_datum.AddDays(-1));
    }
    public void NextClick()
    {
        SetDate(m_datum.AddDays(1));
    }

    /// <summary>
    /// Call this before setBewePos, because Refresh reads the stored header for the status line;
    /// null makes it report that no order exists.
    /// </summary>
    public void SetBeweKopf(BeweKopf p_kopf)
    {
        m_bestKopf = p_kopf;
    }


    
    public BeweKopf GetBeweKopf()
    {
        return m_bestKopf;
    }

    public void setBewePos(List<BewePos> p_pos)
    {
        m_bestPos = p_pos == null ? null : p_pos.OrderBy(x => x.ArtBez);
        // A null or empty list empties the view; otherwise the rows are rebuilt from the sorted
        // positions.
        if(p_pos == null || p_pos.Count == 0)
        {
            ClearPos();
        }
        else
        {
            Refresh();
        }       
    }

    void Refresh()
    {
        // Old rows are removed first so the rebuilt list does not repeat them.
        ChildKiller();
        if (m_bestPos != null)
        {
            m_list_grp = new List<SummeContent>();
            m_list_art = new List<SummeContent>();
            if (m_bestKopf == null)
            {
                Info.text = "Keine Bestellung vorhanden.";
            }
            else
            {
                // Any status other than the two checked here falls through to the last text.
                if (m_bestKopf.Status == (int)DALSALINConstant.BeweStatus.InBearbeitung)
                {
                    Info.text = "Bestellung ist noch offen.";
                }
                else if (m_bestKopf.Status == (int)DALSALINConstant.BeweStatus.Freigegeben)
                {
                    Info.text = "Bestellung ist freigegeben.";
                }
                else
                {
                    Info.text = "Bestellung ist abgeholt.";
                }
            }

            

            // The expand toggle restarts in the expanded state on every rebuild, and its sprite is
            // reset to match.
            m_allExpand = true;
            if (m_allExpand)
            {
                ExpandButton.image.sprite = Resources.Load("expand", typeof(Sprite)) as Sprite;
            }
            else
            {
                ExpandButton.image.sprite = Resources.Load("close_expand", typeof(Sprite)) as Sprite;
            }


            SummeContent l_sum;
            // Footer totals: l_sum_anzahl and l_wert sum BEST and KK, the pair ending in 3 sums
            // RETK, and the pair ending in 4 sums ELIEF.
            decimal l_sum_anzahl = 0;
            decimal l_wert = 0;
            decimal l_sum_anzahl3 = 0;
            decimal l_wert3 = 0;
            decimal l_sum_anzahl4 = 0;
            decimal l_wert4 = 0;


            // Each position is added to its group entry and its article entry. For an article
            // priced 2, BEST Menge 3 creates both entries with Anzahl 3 and Wert 6. A later KK
            // Menge 1 finds them, sets Anzahl2 to 1 and raises Wert to 8, so the order totals
            // become 4 and 8.
            foreach (BewePos item in m_bestPos)
            {

                // Every catalogue article with the position's article id is counted, so a position
                // whose id is not in AlleSortedArtikel adds nothing.
                foreach (var l_artikel in DALSALINConstant.AlleSortedArtikel.Where(x => x.Id == item.ArtID))
                {
                    bool found = false;
                    // Linear search for the group entry; on a hit the amounts are added by
                    // movement kind, and the article entry is handled further down.
                    for (int i = 0; i < m_list_grp.Count; i++)
                    {
                        if (m_list_grp[i].Id == l_artikel.GrpID)
                        {
                            if (item.BeweID == "BEST")
                            {
                                m_list_grp[i].Anzahl = m_list_grp[i].Anzahl + Utils.DecimalParse(item.Menge);
                                m_list_grp[i].Wert = m_list_grp[i].Wert + ( Utils.DecimalParse(item.Menge) * l_artikel.Preis);
                                l_sum_anzahl = l_sum_anzahl + (Utils.DecimalParse(item.Menge));
                                l_wert = l_wert + (Utils.DecimalParse(item.Menge) * l_artikel.Preis);
                            }
                            else if (item.BeweID == "KK")
                            {
                                // KK adds to Anzahl2 but feeds the same Wert and order totals as
                                // BEST.
                                m_list_grp[i].Anzahl2 = m_list_grp[i].Anzahl2 + Utils.DecimalParse(item.Menge);
                                m_list_grp[i].Wert = m_list_grp[i].Wert + (Utils.DecimalParse(item.Menge) * l_artikel.Preis);
                                l_sum_anzahl = l_sum_anzahl + (Utils.DecimalParse(item.Menge));
                                l_wert = l_wert + (Utils.DecimalParse(item.Menge) * l_artikel.Preis);
                            }
                            else if (item.BeweID == "RETK")
                            {
                                // RETK and ELIEF raise only their own totals and leave the entry's
                                // Wert unchanged.
                                m_list_grp[i].Anzahl3 = m_list_grp[i].Anzahl3 + Utils.DecimalParse(item.Menge);
                                l_sum_anzahl3 = l_sum_anzahl3 + (Utils.DecimalParse(item.Menge));
                                l_wert3 = l_wert3 + (Utils.DecimalParse(item.Menge) * l_artikel.Preis);
                            }
                            else if (item.BeweID == "ELIEF")
                            {
                                // ELIEF reads its quantity from Menge2, all other kinds from
                                // Menge.
                                m_list_grp[i].Anzahl4 = m_list_grp[i].Anzahl4 + Utils.DecimalParse(item.Menge2);
                                l_sum_anzahl4 = l_sum_anzahl4 + (Utils.DecimalParse(item.Menge2));
                                l_wert4 = l_wert4 + (Utils.DecimalParse(item.Menge2) * l_artikel.Preis);

                            }
                            
                            found = true;
                            break;

                        }
                    }
                    // A missing group gets a new group entry and a new article entry, without
                    // searching the article list.
                    if (found == false)
                    {
                        l_sum = new SummeContent();
                        l_sum.Id = l_artikel.GrpID;
                        l_sum.Title = l_artikel.GrpBez;

                        // Movement kinds other than these four leave every amount at zero, but the
                        // entries are still created.
                        if (item.BeweID == "BEST")
                        {
                            l_sum.Anzahl = Utils.DecimalParse(item.Menge);
                            l_sum.Wert = (Utils.DecimalParse(item.Menge) * l_artikel.Preis);
                            l_sum_anzahl = l_sum_anzahl + (Utils.DecimalParse(item.Menge));
                            l_wert = l_wert + (Utils.DecimalParse(item.Menge) * l_artikel.Preis);
                        }
                        else if (item.BeweID == "KK")
                        {
                            l_sum.Anzahl2 = Utils.DecimalParse(item.Menge);
                            l_sum.Wert = (Utils.DecimalParse(item.Menge) * l_artikel.Preis);
                            l_sum_anzahl = l_sum_anzahl + (Utils.DecimalParse(item.Menge));
                            l_wert = l_wert + (Utils.DecimalParse(item.Menge) * l_artikel.Preis);
                        }
                        else if (item.BeweID == "RETK")
                        {
                            l_sum.Anzahl3 = Utils.DecimalParse(item.Menge);
                            l_sum_anzahl3 = l_sum_anzahl3 + (Utils.DecimalParse(item.Menge));
                            l_wert3 = l_wert3 + (Utils.DecimalParse(item.Menge) * l_artikel.Preis);
                        }
                        else if (item.BeweID == "ELIEF")
                        {
                            l_sum.Anzahl4 = Utils.DecimalParse(item.Menge2);
                            l_sum_anzahl4 = l_sum_anzahl4 + (Utils.DecimalParse(item.Menge2));
                            l_wert4 = l_wert4 + (Utils.DecimalParse(item.Menge2) * l_artikel.Preis);

                        }

                        m_list_grp.Add(l_sum);

                        l_sum = new SummeContent();
                        l_sum.Id = l_artikel.GrpID;
                        l_sum.Id2 = l_artikel.Id;
                        if (item.BeweID == "BEST")
                        {
                            l_sum.Anzahl = Utils.DecimalParse(item.Menge);
                            l_sum.Wert = (Utils.DecimalParse(item.Menge) * l_artikel.Preis);
                        }
                        else if (item.BeweID == "KK")
                        {
                            l_sum.Anzahl2 = Utils.DecimalParse(item.Menge);
                            l_sum.Wert = (Utils.DecimalParse(item.Menge) * l_artikel.Preis);
                        }
                        else if (item.BeweID == "RETK")
                        {
                            l_sum.Anzahl3 = Utils.DecimalParse(item.Menge);
                        }
                        else if (item.BeweID == "ELIEF")
                        {
                            l_sum.Anzahl4 = Utils.DecimalParse(item.Menge2);
                        }
                        l_sum.Title = l_artikel.Bezeichnung;
                        m_list_art.Add(l_sum);
                    }
                    else
                    {
                        // The group already exists, so the article entry is looked up by article
                        // id in Id2 and either updated or created by the same rules.
                        found = false;
                        for (int i = 0; i < m_list_art.Count; i++)
                        {
                            if (m_list_art[i].Id2 == l_artikel.Id)
                            {
                                if (item.BeweID == "BEST")
                                {
                                    m_list_art[i].Anzahl = m_list_art[i].Anzahl + Utils.DecimalParse(item.Menge);
                                    m_list_art[i].Wert= m_list_art[i].Wert + (Utils.DecimalParse(item.Menge) * l_artikel.Preis);
                                }
                                else if (item.BeweID == "KK")
                                {
                                    m_list_art[i].Anzahl2 = m_list_art[i].Anzahl2 + Utils.DecimalParse(item.Menge);
                                    m_list_art[i].Wert = m_list_art[i].Wert + (Utils.DecimalParse(item.Menge) * l_artikel.Preis);
                                }
                                else if (item.BeweID == "RETK")
                                {
                                    m_list_art[i].Anzahl3 = m_list_art[i].Anzahl3 + Utils.DecimalParse(item.Menge);
                                }
                                else if (item.BeweID == "ELIEF")
                                {
                                    m_list_art[i].Anzahl4 = m_list_art[i].Anzahl4 + Utils.DecimalParse(item.Menge2);
                                }
                                found = true;
                                break;

                            }
                        }
                        if (found == false)
                        {
                            l_sum = new SummeContent();
                            l_sum.Id = l_artikel.GrpID;
                            l_sum.Id2 = l_artikel.Id;
                            if (item.BeweID == "BEST")
                            {
                                l_sum.Anzahl =Utils.DecimalParse(item.Menge);
                                l_sum.Wert = (Utils.DecimalParse(item.Menge) * l_artikel.Preis);
                            }
                            else if (item.BeweID == "KK")
                            {
                                l_sum.Anzahl2 = Utils.DecimalParse(item.Menge);
                                l_sum.Wert = (Utils.DecimalParse(item.Menge) * l_artikel.Preis);
                            }
                            else if (item.BeweID == "RETK")
                            {
                                l_sum.Anzahl3 = Utils.DecimalParse(item.Menge);
                            }
                            else if (item.BeweID == "ELIEF")
                            {
                                l_sum.Anzahl4 = Utils.DecimalParse(item.Menge2);
                            }
                            l_sum.Title = l_artikel.Bezeichnung;
                            m_list_art.Add(l_sum);
                        }

                    }

                }

            }

            
            if (m_list_grp.Count > 0)
            {
                // Groups and articles are both listed by title; each group row is followed by its
                // own articles, matched on the group id.
                var groups = m_list_grp.OrderBy(x => x.Title);
                var artikels = m_list_art.OrderBy(x => x.Title);
                foreach (var grp in groups)
                {
                    createKategorieContent(grp.Title, grp.Anzahl, grp.Anzahl2, grp.Anzahl3, grp.Anzahl4, grp.Id);

                    foreach (var art in artikels.Where(x=> x.Id == grp.Id))
                    {
                        createPosContent(art.Title, art.Anzahl, art.Anzahl2, art.Anzahl3, art.Anzahl4, grp.Id);
                    }
                }

                // The order total includes KK quantities; values are appended only when the user's
                // KzPreisAnzeigen flag is set, formatted with PreisFormat and followed by the
                // currency abbreviation.
                Info2.text = "Gesamt Bestellmenge: " + Utils.FormatNumber(l_sum_anzahl);
                if (DALSALINConstant.CurrentUser.KzPreisAnzeigen) Info2.text += "  Wert: " + l_wert.ToString(DALSALINConstant.PreisFormat) + DALSALINConstant.CurrentUser.Waer_Kurz;

                Info3.text = "Gesamt Retouremenge: " + Utils.FormatNumber(l_sum_anzahl3);
                if (DALSALINConstant.CurrentUser.KzPreisAnzeigen) Info3.text += "  Wert: " + l_wert3.ToString(DALSALINConstant.PreisFormat) + DALSALINConstant.CurrentUser.Waer_Kurz;

                Info4.text = "Gesamt Liefermenge: " + Utils.FormatNumber(l_sum_anzahl4);
                if (DALSALINConstant.CurrentUser.KzPreisAnzeigen) Info4.text += "  Wert: " + l_wert4.ToString(DALSALINConstant.PreisFormat) + DALSALINConstant.CurrentUser.Waer_Kurz;

            }
            else
            {
                // With no group entries, the three total lines are blanked.
                Info2.text = "";
                Info3.text = "";
                Info4.text = "";
            }
        }
        // The popup queue is cleared once the list is built.
        UIPopupManager.ClearQueue();
    }

    void createKategorieContent(string p_title, decimal p_bestMenge, decimal p_KKMenge, decimal p_retourMenge, decimal p_eliefMenge, int p_grp_id) {
        // Rows whose four quantities are all zero are not created.
        if(p_bestMenge !=0 || p_KKMenge !=0 || p_retourMenge !=0 || p_eliefMenge !=0)
        {
            GameObject obj = Instantiate(ContentKategoriePrefab, ContentList);
            obj.GetComponent<ContentLieferUbHolder>().SetData(p_title, p_bestMenge,p_KKMenge, p_retourMenge, p_eliefMenge, p_grp_id, true);
            // The click listener carries the group id, so a category row toggles only its own
            // article rows.
            obj.GetComponent<ContentLieferUbHolder>().Button.AddEventListener(p_grp_id, KategorieClicked);
        }       
    }

    void createPosContent(string p_title, decimal p_bestMenge, decimal p_KKMenge, decimal p_retourMenge, decimal p_eliefMenge, int p_grp_id)
    {
        if (p_bestMenge != 0 || p_KKMenge != 0 || p_retourMenge != 0 || p_eliefMenge != 0)
        {
            GameObject obj = Instantiate(ContentPositionPrefab, ContentList);
            obj.GetComponent<ContentLieferUbHolder>().SetData(p_title, p_bestMenge,p_KKMenge, p_retourMenge,p_eliefMenge, p_grp_id, false);
        }
    }

    void KategorieClicked(int p_grp_id)
    {
        // Flips the Visible flag of each article row in the group and activates or deactivates the
        // row to match; category rows are left alone.
        for (int i = 0; i < ContentList.childCount; i++)
        {
            if (!ContentList.GetChild(i).GetComponent<ContentLieferUbHolder>().IsKategorie)
            {
                if (ContentList.GetChild(i).GetComponent<ContentLieferUbHolder>().GrpId == p_grp_id)
                {
                    ContentList.GetChild(i).GetComponent<ContentLieferUbHolder>().Visible = !ContentList.GetChild(i).GetComponent<ContentLieferUbHolder>().Visible;
                    ContentList.GetChild(i).gameObject.SetActive(ContentList.GetChild(i).GetComponent<ContentLieferUbHolder>().Visible);
                }
            }
        }
    }

    public string getBeweKopfID()
    {
        // Joins "BEST", the component id, the component type and the formatted date with hyphens;
        // the id comes before the type here.
        return "BEST-" + DALSALINConstant.CurrentUser.ConnectKompId + "-" + DALSALINConstant.CurrentUser.ConnectKompTyp + "-" + Utils.ToDEShortDateSting(m_datum);
    }

    public void ChildKiller()
    {
        // Destroy takes effect at the end of the frame, so the old rows still count as children
        // until then.
        foreach (Transform child in ContentList)
        {
            Destroy(child.gameObject);
        }
    }

    public void ClearPos()
    {
        ChildKiller();
        // Drops the positions, blanks all four info lines, then clears the popup queue as Refresh
        // does.
        m_bestPos = null;
        Info.text = "";
        Info2.text = "";
        Info3.text = "";
        Info4.text = "";
        UIPopupManager.ClearQueue();
    }


    public void zurueckClick()
    {
        // Lowers the flag raised in Show before returning to the main menu.
        DALSALINConstant.In_Lieferuebersicht = false;

        ViewManager.Instance.LieferuebersichtView.Hide();
        ViewManager.Instance.HauptMenuView.Show();
    }


    private void OpenCloseAll(bool p_visible)
    {
        for (int i = 0; i < ContentList.childCount; i++)
        {
            
            // Category rows are never hidden; only article rows take the given visibility.
            if (!ContentList.GetChild(i).GetComponent<ContentLieferUbHolder>().IsKategorie)
            {
                ContentList.GetChild(i).GetComponent<ContentLieferUbHolder>().Visible = p_visible;
                ContentList.GetChild(i).gameObject.SetActive(p_visible);
            }
        }
    }

    public void ExpandAllClick()
    {
        // Toggles the state, swaps the button sprite loaded by name from Resources, and applies
        // the state to every article row, overriding per-group toggles.
        m_allExpand = !m_allExpand;
        if (m_allExpand)
        {
            ExpandButton.image.sprite = Resources.Load("expand", typeof(Sprite)) as Sprite;
        }
        else
        {
            ExpandButton.image.sprite = Resources.Load("close_expand", typeof(Sprite)) as Sprite;
        }
        OpenCloseAll(m_allExpand);
    }
}
