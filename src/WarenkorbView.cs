/*
 * Shows the summary of one document handed over by BewegungView. It fills the header labels
 * according to BeweID ("BEST", "RET" or "ELIEF"), decides between the release button and a status
 * label, and builds one row per group followed by that group's article rows. It then hides
 * BewegungView and shows this view. Group rows toggle their own article rows, and the expand
 * button sets all of them at once. Releasing may first ask about the minimum order value; the
 * answer comes back through DALSALINConstant.CurrentMeldButton, which Update polls before
 * doFreigabe saves the document.
 */
using Doozy.Engine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class WarenkorbView : MonoBehaviour
{
    /// <summary>
    /// Static handle set in Awake and cleared in OnDestroy, so it is null whenever no view is
    /// alive.
    /// </summary>
    public static WarenkorbView Instance = null;
    public Transform ContentList;
    public GameObject ContentKategoriePrefab;
    public GameObject ContentPositionPrefab;

    public TMP_Text Title;
    public TMP_Text Lab_info0;
    public TMP_Text Lab_info1;
    public TMP_Text Lab_info2;
    public Button Button_freigabe;
    public Button Button_expand;

    public ScrollRect ScrollView;

    private BewegungView m_bewegung = null;
    /// <summary>
    /// One entry per group id, holding the summed quantity and value of all matched positions of
    /// that group.
    /// </summary>
    private List<SummeContent> m_list_grp;
    /// <summary>
    /// One entry per matched position. Id holds the group id, not the article id, so the rows can
    /// be placed under their group.
    /// </summary>
    private List<SummeContent> m_list_art;
    /// <summary>
    /// Stays true while the minimum-order question is open; Update uses it to know the answer
    /// belongs to this view.
    /// </summary>
    private bool m_AskMindestbestellwert = false;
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
        // Polled every frame: 1 releases the document and clears the flag, 2 only clears it, and 0
        // keeps waiting for the answer.
        if(m_AskMindestbestellwert == true)
        {
            if (DALSALINConstant.CurrentMeldButton == 1)
            {
                doFreigabe();
                m_AskMindestbestellwert = false;
            }
            else if (DALSALINConstant.CurrentMeldButton == 2)
            {
                m_AskMindestbestellwert = false;
            }
        }

        // While any popup is visible, Escape and the mouse wheel are ignored, so closing a dialog
        // with Escape does not also close this view.
        if(Doozy.Engine.UI.UIPopup.AnyPopupVisible == false)
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                if(ViewManager.Instance.WarenkorbView.IsVisible == true)
                {
                    closeClick();
                }
            }
            ViewManager.doMouseWheel(ViewManager.Instance.WarenkorbView, ScrollView, 0.01f);
        }
    }

    public void ChildKiller()
    {
        // Destroy takes effect at the end of the frame, so removing children during this loop does
        // not change ContentList while it is iterated.
        foreach (Transform T in ContentList)
        {
            Destroy(T.gameObject);
        }
    } 

    /// <summary>
    /// Matches the expand button icon; show resets it to true together with the icon.
    /// </summary>
    private bool m_allExpand = true;
    public void show(BewegungView p_bewegung)
    {
        m_bewegung = p_bewegung;

        // The limit date picks the label. Equal to today gives today's cut-off time, a later date
        // gives weekday, date and time, the 1900-01-01 value gives "not possible", and any other
        // past date gives the "was possible" text only while the head is still InBearbeitung.
        if(p_bewegung.BeweID == "BEST")
        {
            // DateTime == compares ticks, so this branch matches only when the limit value has no
            // time of day.
            if (p_bewegung.getBestellLimitDatum() == DateTime.Today)
            {
                Lab_info1.text = string.Format("Bestellung ist heute bis {0} Uhr möglich.", DALSALINConstant.CurrentKunde.getMaxBestellUhrzeit(p_bewegung.getDatum()).ToString(@"hh\:mm"));
                Lab_info1.gameObject.SetActive(true);
            }
            else if (p_bewegung.getBestellLimitDatum() > DateTime.Today)
            {
                Lab_info1.text = string.Format("Bestellung ist bis {0} {1} {2} Uhr möglich.", Utils.getTagKurzBez(p_bewegung.getBestellLimitDatum().DayOfWeek), p_bewegung.getBestellLimitDatum().ToShortDateString(), DALSALINConstant.CurrentKunde.getMaxBestellUhrzeit(p_bewegung.getDatum()).ToString(@"hh\:mm"));
                Lab_info1.gameObject.SetActive(true);
            }
            else if (p_bewegung.getBestellLimitDatum() == new DateTime(1900, 1, 1))
            {
                Lab_info1.text = string.Format("Bestellung ist für {0} nicht möglich.", p_bewegung.getDatum().ToShortDateString());
                Lab_info1.gameObject.SetActive(true);
            }
            else
            {
                if(p_bewegung.GetBeweKopf() != null)
                {
                    if(p_bewegung.GetBeweKopf().Status == (int)DALSALINConstant.BeweStatus.InBearbeitung)
                    {
                        Lab_info1.text = string.Format("Bestellung war bis {0} {1} {2} Uhr möglich.", Utils.getTagKurzBez(p_bewegung.getBestellLimitDatum().DayOfWeek), p_bewegung.getBestellLimitDatum().ToShortDateString(), DALSALINConstant.CurrentKunde.getMaxBestellUhrzeit(p_bewegung.getDatum()).ToString(@"hh\:mm"));
                        Lab_info1.gameObject.SetActive(true);
                    }
                    else
                    {
                        Lab_info1.gameObject.SetActive(false);
                    }
                }
                else
                {
                    Lab_info1.gameObject.SetActive(false);
                }
            }

            Title.text = "Warenkorb";
        }
        else if(p_bewegung.BeweID == "RET")
        {
            Title.text = "Retouren für " + p_bewegung.getDatum().ToShortDateString();
            Lab_info1.gameObject.SetActive(false);
        }
        else if (p_bewegung.BeweID == "ELIEF")
        {
            Title.text = "Lieferavis Korrekturen";
            // Applies only to today's document with a configured time. TimeSpan.Parse throws on
            // malformed text. With "14:30", the current time 14:30:00 still counts as possible
            // because the comparison is <=.
            if (p_bewegung.getDatum() == DateTime.Today && !Utils.IsnullOrEmpty(DALSALINConstant.CurrentKunde.MaxEliefUhrzeit))
            {
                if(new TimeSpan(DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second) <= TimeSpan.Parse(DALSALINConstant.CurrentKunde.MaxEliefUhrzeit))
                {
                    Lab_info1.text = string.Format("Lieferavis ist Heute bis {0} Uhr möglich.", DALSALINConstant.CurrentKunde.MaxEliefUhrzeit);
                    Lab_info1.gameObject.SetActive(true);
                }
                else
                {
                    Lab_info1.text = string.Format("Lieferavis war Heute bis {0} Uhr möglich.", DALSALINConstant.CurrentKunde.MaxEliefUhrzeit);
                    Lab_info1.gameObject.SetActive(true);
                }
            }
            else
            {
                Lab_info1.gameObject.SetActive(false);
            }
        }

        if(p_bewegung.GetBeweKopf() != null)
        {
            // The release button appears only when a head exists, its status is InBearbeitung and
            // checkEingabeErlaubt(false) allows input; otherwise the status description is shown
            // instead.
            if(p_bewegung.GetBeweKopf().Status != (int)DALSALINConstant.BeweStatus.InBearbeitung || p_bewegung.checkEingabeErlaubt(false) == false)
            {
                Button_freigabe.gameObject.SetActive(false);
                Lab_info0.gameObject.SetActive(true);
                Lab_info0.text = p_bewegung.getBeweStatusBez();
            }
            else
            {
                Button_freigabe.gameObject.SetActive(true);
                Lab_info0.gameObject.SetActive(false);
            }
        }    
        else
        {
            // Without a head, Lab_info0 keeps its previous text and visibility.
            Button_freigabe.gameObject.SetActive(false);
        }

        // When there are no positions, nothing is rebuilt and the view switch below is skipped, so
        // BewegungView stays on screen.
        if (p_bewegung.BestPosition != null)
        {
            ChildKiller();
            m_list_grp = new List<SummeContent>();
            m_list_art = new List<SummeContent>();
            foreach (BewePos Pos in p_bewegung.BestPosition)
            {
                // A position whose ArtID matches no article adds nothing; every matching article
                // adds its own group and row entries.
                foreach (Artikel Art in DALSALINConstant.AlleSortedArtikel.Where(x => x.Id == Pos.ArtID))
                {
                    bool founded = false;
                    // Linear search for an existing group. For example, two group-5 positions with
                    // Menge "2" at 1.50 and "3" at 2.00 end as Anzahl 5 and Wert 3.00 + 6.00 =
                    // 9.00.
                    for (int i = 0; i < m_list_grp.Count; i++)
                    {
                        if (m_list_grp[i].Id == Art.GrpID)
                        {
                            m_list_grp[i].Anzahl += Utils.DecimalParse(Pos.Menge);
                            m_list_grp[i].Wert += Utils.DecimalParse(Pos.Menge) * Pos.Preis;
                            founded = true;
                            break;
                        }
                    }
                    if (!founded)
                    {
                        SummeContent summeContent = new SummeContent();
                        summeContent.Id = Art.GrpID;
                        summeContent.Anzahl = Utils.DecimalParse(Pos.Menge);
                        summeContent.Wert = Utils.DecimalParse(Pos.Menge) * Pos.Preis;
                        summeContent.Title = Art.GrpBez;
                        m_list_grp.Add(summeContent);
                    }

                    // One row per position, so the same article appearing in two positions gives
                    // two rows.
                    SummeContent summeContentP = new SummeContent();
                    summeContentP.Id = Art.GrpID;
                    summeContentP.Anzahl = Utils.DecimalParse(Pos.Menge);
                    summeContentP.Wert = Utils.DecimalParse(Pos.Menge) * Pos.Preis;
                    summeContentP.Title = Art.Bezeichnung;
                    m_list_art.Add(summeContentP);
                }
            }

            // The header totals come from the document head, not from the group sums above. No
            // head or zero hides them, and the value is shown only when the user may see prices.
            if (p_bewegung.GetBeweKopf() != null && p_bewegung.GetBeweKopf().Gesamtmenge > 0)
            {
                Lab_info2.gameObject.SetActive(true);
                Lab_info2.text = "Gesamtmenge: " + Utils.FormatNumber(p_bewegung.GetBeweKopf().Gesamtmenge);
                if (DALSALINConstant.CurrentUser.KzPreisAnzeigen == true)
                {
                    Lab_info2.text += "  Gesamtwert: " + p_bewegung.GetBeweKopf().Gesamtwert.ToString(DALSALINConstant.PreisFormat) + DALSALINConstant.CurrentUser.Waer_Kurz;
                }
            }
            else
            {
                Lab_info2.gameObject.SetActive(false);
            }

            if (m_list_grp.Count > 0)
            {
                // Groups are sorted by title. The sorted article query is deferred, so it is
                // sorted and filtered again for each group.
                IEnumerable<SummeContent> query_grp = m_list_grp.OrderBy(x => x.Title);
                IEnumerable<SummeContent> query_art = m_list_art.OrderBy(x => x.Title);
                foreach (SummeContent grp in query_grp)
                {
                    createKategorieContent(grp.Title, grp.Anzahl, grp.Wert, grp.Id);
                    foreach (SummeContent art in query_art.Where(x => x.Id == grp.Id))
                    {
                        createPosContent(art.Title, art.Anzahl, art.Wert, grp.Id);
                    }
                }
            }
            m_allExpand = true;
            // Resources.Load returns null when no asset has this name, which leaves the button
            // with no sprite.
            Button_expand.image.sprite = Resources.Load("expand", typeof(Sprite)) as Sprite;
            ViewManager.Instance.BewegungView.Hide(false);
            ViewManager.Instance.WarenkorbView.Show(false);
        }
    }

    void createKategorieContent(string p_title, decimal p_anzahl, decimal p_wert, int p_grp_id)
    {
        GameObject obj = Instantiate(ContentKategoriePrefab, ContentList);
        obj.GetComponent<ContentWKKategorieHolder>().SetData(p_title, p_anzahl, p_wert, p_grp_id);
        // The click handler receives this group id, so KategorieClicked knows which rows to
        // toggle.
        obj.GetComponent<ContentWKKategorieHolder>().Button.AddEventListener(p_grp_id, KategorieClicked);
    }

    void createPosContent(string p_title, decimal p_anzahl, decimal p_wert, int p_grp_id)
    {
        GameObject obj = Instantiate(ContentPositionPrefab, ContentList);
        obj.GetComponent<ContentWKPosHolder>().SetData(p_title, p_anzahl, p_wert, p_grp_id);
    }

    /// <summary>
    /// Flips each article row of the group on its own Visible flag; group rows have no
    /// ContentWKPosHolder and are skipped.
    /// </summary>
    private void KategorieClicked(int p_grp_id)
    {
        foreach (Transform T in ContentList)
        {
            if (T.GetComponent<ContentWKPosHolder>() != null)
            {
                if (T.GetComponent<ContentWKPosHolder>().GrpId == p_grp_id)
                {
                    T.GetComponent<ContentWKPosHolder>().Visible = !T.GetComponent<ContentWKPosHolder>().Visible;
                    T.gameObject.SetActive(T.GetComponent<ContentWKPosHolder>().Visible);
                }
            }
        }
    }

    private void OpenCloseAll(bool p_visible)
    {
        foreach (Transform T in ContentList)
        {
            if (T.GetComponent<ContentWKPosHolder>() != null)
            {
                T.GetComponent<ContentWKPosHolder>().Visible = p_visible;
                T.gameObject.SetActive(p_visible);
            }
        }
    }

    public void ExpandAllClick(Button p_button)
    {
        // Flips the state first, then sets the icon and forces every article row to that state,
        // overriding any per-group toggles.
        m_allExpand = !m_allExpand;
        if (m_allExpand == true)
        {
            p_button.image.sprite = Resources.Load("expand", typeof(Sprite)) as Sprite;
        }
        else
        {
            p_button.image.sprite = Resources.Load("close_expand", typeof(Sprite)) as Sprite;
        }
        OpenCloseAll(m_allExpand);
    }

    public void closeClick()
    {
        ViewManager.Instance.WarenkorbView.Hide();
        ViewManager.Instance.BewegungView.Show();
    }

    /// <summary>
    /// Scheduled notifications are removed first (only for BEST and ELIEF), then the status is set,
    /// showTotal runs, head and positions are saved, and the labels switch last.
    /// </summary>
    private void doFreigabe()
    {
        if(m_bewegung.BeweID == "BEST")
        {
            ScheduleNotifcation.DeleteBestNotification(m_bewegung.getDatum());
        }
        else if(m_bewegung.BeweID == "ELIEF")
        {
            ScheduleNotifcation.DeleteEliefNotification();
        }
        m_bewegung.GetBeweKopf().Status = (int)DALSALINConstant.BeweStatus.Freigegeben;
        m_bewegung.showTotal();
        DbManager.Instance.SaveBewegung(m_bewegung.GetBeweKopf(), m_bewegung.GetBewePos().ToList());
        Lab_info0.text = m_bewegung.getBeweStatusBez();
        Lab_info0.gameObject.SetActive(true);
        Button_freigabe.gameObject.SetActive(false);
    }

    public void FreigebenClick()
    {
        // Checks only BEST documents and only when a minimum is set. With a minimum of 50, a total
        // of 42.10 triggers the question, while exactly 50 releases at once.
        if (DALSALINConstant.CurrentUser.Mindestbestellwert != 0 && m_bewegung.BeweID == "BEST")// Mindestbestellwert gesetzt
        {
            if (m_bewegung.GetBeweKopf().Gesamtwert < DALSALINConstant.CurrentUser.Mindestbestellwert)
            {
                // Reset before asking so that an old 1 or 2 from an earlier dialog cannot trigger
                // Update at once; the release itself then happens later in Update.
                DALSALINConstant.CurrentMeldButton = 0;
                m_AskMindestbestellwert = true;
                Utils.AskMeldung("Mindestbestellwert nicht erreicht! ", string.Format("Mindestbestellwert ({0} {1}) nicht erreicht. Wollen Sie trotzdem die Bestellung freigeben?", Utils.FormatNumber(DALSALINConstant.CurrentUser.Mindestbestellwert.ToString().Replace(".", ",")), DALSALINConstant.CurrentUser.Waer_Kurz), "Ja", "Nein");
            }
            else
            {
                doFreigabe();
            }
        }
        else
        {
            doFreigabe();
        }
    }
}
