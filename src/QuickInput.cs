/*
 * Quick-entry row for adding or changing a position in the movement held by BewegungView.Instance.
 * OnArtikelEndEdit looks up the typed article number in the movement's positions and then in
 * DALSALINConstant.AlleSortedArtikel, checks locks and order or return rules, and moves focus to
 * the quantity. bestellClick then updates the matching position, or builds a new one and creates
 * the movement head first when none exists, and updates the totals. Update watches
 * DALSALINConstant.CurrentMeldButton to refocus a field after a message or to act on the
 * Lieferavis question.
 */
using System;
using AdvancedInputFieldPlugin;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Doozy.Engine.UI;

public class QuickInput : MonoBehaviour
{
    /// <summary>
    /// Holds an article number typed for an ELIEF movement but missing from its positions while the
    /// yes/no question about it is open; empty means no question is pending.
    /// </summary>
    private string m_lieferavis_art = "";
    /// <summary>
    /// When false, the next OnArtikelEndEdit skips the Lieferavis question once; it is set back to
    /// true right after that check.
    /// </summary>
    private bool m_checkArtLieferavis = true;
    public AdvancedInputField Artikel;
    public AdvancedInputField Menge;
    public TMP_InputField ArtikelBezeichnung;
    public TMP_Text Gewicht;
    public TMP_Text LE;
    public TMP_Text Preis;
    /// <summary>
    /// True when the current article came from the movement's own positions, which makes
    /// bestellClick update a position instead of adding one.
    /// </summary>
    public bool m_inBestPos;
    /// <summary>
    /// Field to refocus once a message is answered; null when nothing is pending.
    /// </summary>
    private AdvancedInputField m_goInputField;

    // Update is called once per frame
    void Update()
    {
        if (m_goInputField != null)
        {
            // The refocus happens only after a nonzero button value and only when no Lieferavis
            // question is pending, since that question is handled below.
            if (DALSALINConstant.CurrentMeldButton != 0)
            {
                if (String.IsNullOrEmpty(m_lieferavis_art))
                {
                    m_goInputField.ManualSelect(BeginEditReason.PROGRAMMATIC_SELECT);
                    m_goInputField = null;
                    DALSALINConstant.CurrentMeldButton = 0;

                }
            }
        }


        // Button 1 accepts the Lieferavis question: the article is restored and checked again with
        // the question skipped. Any other button drops it. Either way the button value is reset,
        // so each answer is handled once.
        if (DALSALINConstant.CurrentMeldButton != 0 && !String.IsNullOrEmpty(m_lieferavis_art))
        {
            if (DALSALINConstant.CurrentMeldButton == 1)
            {
                Artikel.Text = m_lieferavis_art;
                m_lieferavis_art = "";
                m_checkArtLieferavis = false;
                OnArtikelEndEdit();
            }
            else
            {
                m_lieferavis_art = "";
            }

            DALSALINConstant.CurrentMeldButton = 0;

        }
    }

    public void OnFieldSelect()
    {
        BewegungView.Instance.doCloseAllButCurrent(-1);
    }


    public void OnArtikelEndEdit()
    {
        // Empty article text does nothing.
        if (!Utils.IsnullOrEmpty(Artikel.Text))
        {
            bool oneFounded = false;
            m_inBestPos = false;

            if(BewegungView.Instance.BestPosition != null)
            {
                // An existing position with the same article number comes first: its name, its
                // current quantity and, if prices may be shown, its price fill the row.
                foreach (BewePos bestP in BewegungView.Instance.BestPosition)
                {
                    if (bestP.ArtID == Utils.IntParse(Artikel.Text))
                    {
                        ArtikelBezeichnung.text = bestP.ArtBez;
                        Menge.Text = Utils.FormatNumber(bestP.Menge);
                        if (DALSALINConstant.CurrentUser.KzPreisAnzeigen)
                        {
                            Preis.text = bestP.Preis.ToString(DALSALINConstant.PreisFormat) + " " + DALSALINConstant.CurrentUser.Waer_Kurz;
                        }

                        Menge.Select();
                        Menge.ManualSelect(BeginEditReason.PROGRAMMATIC_SELECT);
                        oneFounded = true;
                        m_inBestPos = true;
                        break;
                    }
                }
            }
            bool isFounded = true;

            // Only for ELIEF movements: an article missing from the positions raises a yes/no
            // question, the typed number is parked in m_lieferavis_art and the field is cleared.
            // Setting isFounded to false skips the catalog lookup until Update handles the answer.
            if (!oneFounded && BewegungView.Instance.BeweID == "ELIEF" && m_checkArtLieferavis)
            {
                isFounded = false;
                m_lieferavis_art = Artikel.Text;
                Utils.AskMeldung("Artikel nicht im Lieferavis", $"Der Artikel {Artikel.Text} befindet sich nicht im Lieferavis! Wollen Sie ihn trotzdem erfassen?", "Ja", "Nein");
                Artikel.Text = "";
                m_goInputField = Artikel;

            }

            // Reset here so a skip set in Update applies to exactly one lookup.
            m_checkArtLieferavis = true;

            if (isFounded)
            {
                // Catalog lookup by id. LE and weight always come from the catalog, but name and
                // price only when no position matched. The LE label format, such as "LE:6 Stk.",
                // is parsed back in bestellClick.
                foreach (Artikel art in DALSALINConstant.AlleSortedArtikel.Where(x => x.Id == Utils.IntParse(Artikel.Text)))
                {
                    if (!oneFounded)
                    {
                        ArtikelBezeichnung.text = art.Bezeichnung;

                        if (DALSALINConstant.CurrentUser.KzPreisAnzeigen)
                        {
                            Preis.text = art.Preis.ToString(DALSALINConstant.PreisFormat) + " " + DALSALINConstant.CurrentUser.Waer_Kurz;
                        }
                    }

                    LE.text = "LE:" + Utils.FormatNumber(art.Versandeinheit) + " Stk.";
                    Gewicht.text = Utils.FormatNumber(art.Verkaufsgewicht) + "g";
                    oneFounded = true;
                    bool check = true;
                    if (art.ListSperre != null)
                    {
                        foreach (ArtikelSperre sperre in art.ListSperre)
                        {
                            // A lock applies when the movement date lies between gilt_ab and
                            // gilt_bis, both ends inclusive. The message is built before
                            // clearFields empties the article field, so it still names the
                            // article.
                            if (Utils.DateTimeParse(sperre.gilt_ab) <= BewegungView.Instance.getDatum() && Utils.DateTimeParse(sperre.gilt_bis) >= BewegungView.Instance.getDatum())
                            {
                                check = false;
                                Utils.ShowMeldung("", $"Der Artikel {Artikel.Text} ist bis {sperre.gilt_bis} gesperrt!", true);
                                m_goInputField = Artikel;
                                clearFields();
                                break;
                            }
                        }
                    }
                    if (check)
                    {

                        // For BEST movements the article must be deliverable on the movement date
                        // and orderable online with Vorlauf 0; for RET movements it needs
                        // KzRetour. Each failure clears the row and parks the article field for
                        // refocus.
                        if (BewegungView.Instance.BeweID == "BEST")
                        {
                            //Artikel nicht am Tag lieferbar
                            if (!art.IsTagLieferbar(BewegungView.Instance.getDatum()))
                            {
                                Utils.ShowMeldung("", $"Der Artikel {Artikel.Text} kann für der {BewegungView.Instance.getDatum().ToShortDateString()} nicht bestellt werden!", true);
                                m_goInputField = Artikel;
                                clearFields();
                                check = false;
                            }
                            //kzBestellung = false oder Vorlauf != 0
                            else if (art.Vorlauf != 0 || !art.KzBestellung)
                            {
                                Utils.ShowMeldung("", $"Der Artikel {Artikel.Text} ist nicht online bestellbar!", true);
                                m_goInputField = Artikel;
                                clearFields();
                                check = false;
                            }
                        }
                        else if (BewegungView.Instance.BeweID == "RET" && !art.KzRetour)
                        {
                            Utils.ShowMeldung("", $"Retouren für Artikel {Artikel.Text} sind nicht online erlaubt!", true);
                            m_goInputField = Artikel;
                            clearFields();
                            check = false;
                        }
                    }

                    // Focus moves to the quantity only if every check passed; on failure
                    // m_goInputField brings focus back to the article after the message.
                    if (check)
                    {

                        Menge.Select();
                        Menge.ManualSelect(BeginEditReason.PROGRAMMATIC_SELECT);
                    }
                }
                // With no match in either the positions or the catalog, the number is reported and
                // then cleared.
                if (!oneFounded)
                {
                    Utils.ShowMeldung("", $"Artikel {Artikel.Text} nicht vorhanden!", true);
                    Artikel.Text = "";
                    m_goInputField = Artikel;

                }

            }
        }
    }

    /// <summary>
    /// Empties every entry field and label, including the LE and price labels that bestellClick
    /// parses.
    /// </summary>
    private void clearFields()
    {
        Artikel.Text = "";
        ArtikelBezeichnung.text = "";
        Menge.Text = "";
        LE.text = "";
        Gewicht.text = "";
        Preis.text = "";
    }

    public void bestellClick()
    {

        // With an article but no quantity, the click only moves focus to the quantity.
        if (!Utils.IsnullOrEmpty(Artikel.Text) && Utils.IsnullOrEmpty(Menge.Text))
        {
            Menge.Select();
            Menge.ManualSelect(BeginEditReason.PROGRAMMATIC_SELECT);
        }
        else if (!Utils.IsnullOrEmpty(Artikel.Text))
        {
            // When BewegungView refuses entry, the fields are cleared and nothing is saved.
            bool check = BewegungView.Instance.checkEingabeErlaubt(true, true);

            if (check)
            {
                if (DALSALINConstant.CurrentUser.KzInLiefereinheit)
                {
                    if (BewegungView.Instance.BeweID == "BEST")
                    {
                        // With delivery-unit ordering, the unit is read back from the LE label:
                        // "LE:6 Stk." gives 6, so 12 passes and 14 fails because 14 % 6 = 2. A
                        // unit of 0 skips the check.
                        decimal le = Utils.DecimalParse(LE.text.Replace(" Stk.", "").Replace("LE:", ""));
                        decimal mng = Utils.DecimalParse(Menge.Text);

                        if (le != 0 && mng % le != 0)
                        {
                            check = false;
                            // The button value is reset and Menge is parked so that Update
                            // refocuses the quantity after the message.
                            DALSALINConstant.CurrentMeldButton = 0;
                            m_goInputField = Menge;
                            Utils.ShowMeldung("", $"Der Artikel darf nur in Einheiten von {le} Stück bestellt werden.", true);
                        }
                    }

                }
            }
            else
            {
                clearFields();
            }

            if (check)
            {
                if (m_inBestPos)
                {
                    foreach (BewePos bestP in BewegungView.Instance.BestPosition)
                    {
                        if (bestP.ArtID == Utils.IntParse(Artikel.Text))
                        {
                            decimal oldVal = Utils.DecimalParse(bestP.Menge);
                            bestP.Menge = Utils.DecimalParse(Menge.Text);
                            if (bestP.Status != null)
                            {
                                // Every M is removed and one is placed in front, so the status
                                // begins with exactly one M: "FBES" and "MFBES" both become
                                // "MFBES".
                                bestP.Status = "M" + bestP.Status.Replace("M", "");
                            }
                            else
                            {
                                bestP.Status = "M";
                            }

                            // Totals change by the difference: an old value of 10 and a new one of
                            // 14 add 4 pieces and 4 times the position price.
                            decimal mng = Utils.DecimalParse(Menge.Text) - oldVal;
                            BewegungView.Instance.changePos(bestP.ArtID, Utils.DecimalParse(Menge.Text), bestP.Status);

                            BewegungView.Instance.setTotal(mng, mng * bestP.Preis);
                        }
                    }

                }
                else
                {
                    // The id joins the movement type, the connected company id and type, the
                    // German short date and the article number with hyphens. The price is parsed
                    // from the label after removing spaces and the currency text.
                    BewePos newPos = new BewePos
                    {
                        ID = BewegungView.Instance.BeweID + "-" + DALSALINConstant.CurrentUser.ConnectKompId.ToString() + "-" + DALSALINConstant.CurrentUser.ConnectKompTyp + "-" + Utils.ToDEShortDateSting(BewegungView.Instance.getDatum()) + "-" + Artikel.Text,
                        BeweID = BewegungView.Instance.BeweID,
                        KompID = DALSALINConstant.CurrentUser.ConnectKompId,
                        KompTyp = DALSALINConstant.CurrentUser.ConnectKompTyp,
                        Datum = Utils.ToDEShortDateSting(BewegungView.Instance.getDatum()),
                        ArtID = Utils.IntParse(Artikel.Text),
                        ArtBez = ArtikelBezeichnung.text,
                        Menge = Utils.DecimalParse(Menge.Text),
                        Menge2 = 0,
                        Preis = Utils.DecimalParse(Preis.text.Replace(" ", "").Replace(DALSALINConstant.CurrentUser.Waer_Kurz, "")),
                        Kommentar = "",
                        Status = ""
                    };

                    // For the first position of a movement, an empty ordered position list and a
                    // new head are set up first; the head is in processing state with zero totals.
                    // A BEST head also schedules a notification for the movement date.
                    if (BewegungView.Instance.BestPosition == null)
                    {
                        List<BewePos> bestPos = new List<BewePos>();
                        BewegungView.Instance.BestPosition = bestPos.OrderBy(x => x.ArtBez);
                        BeweKopf bestK = new BeweKopf
                        {
                            ID = BewegungView.Instance.BeweID + "-" + DALSALINConstant.CurrentUser.ConnectKompId.ToString() + "-" + DALSALINConstant.CurrentUser.ConnectKompTyp + "-" + Utils.ToDEShortDateSting(BewegungView.Instance.getDatum()),
                            BeweId = BewegungView.Instance.BeweID,
                            KompID = DALSALINConstant.CurrentUser.ConnectKompId,
                            KompTyp = DALSALINConstant.CurrentUser.ConnectKompTyp,
                            Datum = Utils.ToDEShortDateSting(BewegungView.Instance.getDatum()),
                            Status = (int)DALSALINConstant.BeweStatus.InBearbeitung,
                            Gesamtmenge = 0,
                            Gesamtwert = 0,
                            Benu_LA = DALSALINConstant.CurrentUser.Id,
                            LA_Datum = DateTime.Now,
                            KzImportLock = false
                        };
                        BewegungView.Instance.setBeweKopf(bestK);

                        if(bestK.BeweId == "BEST")
                        {
                            ScheduleNotifcation.AddBestNotification(BewegungView.Instance.getDatum());
                        }
                    }

                    // The position list is copied, extended and handed to sortList. The new row is
                    // created between KillDummy and CreateDummy, and the totals grow by quantity
                    // times price.
                    List<BewePos> posList = BewegungView.Instance.BestPosition.ToList();
                    posList.Add(newPos);
                    BewegungView.Instance.sortList(posList);
                    BewegungView.Instance.setHasChanged();
                    //Muss nach der zuweisung an das array mit linq
                    BewegungView.Instance.KillDummy();
                    BewegungView.Instance.CreateContent(newPos.ID, Utils.IntParse(Artikel.Text), ArtikelBezeichnung.text, Utils.DecimalParse(Menge.Text), Utils.DecimalParse(Preis.text.Replace(" ", "").Replace(DALSALINConstant.CurrentUser.Waer_Kurz, "")), "", "", 0, 0);
                    BewegungView.Instance.CreateDummy();
                    BewegungView.Instance.setTotal(Utils.DecimalParse(Menge.Text), Utils.DecimalParse(Menge.Text) * Utils.DecimalParse(Preis.text.Replace(" ", "").Replace(DALSALINConstant.CurrentUser.Waer_Kurz, "")));
                }

                // Resets the row for the next entry, with focus back on the article field.
                m_inBestPos = false;
                clearFields();
                Artikel.Select();
                Artikel.ManualSelect(BeginEditReason.PROGRAMMATIC_SELECT);
            }

        }

    }
}
