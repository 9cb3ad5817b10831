/*
 * Drives a Unity screen that lists the positions of one movement header (BeweKopf) for a chosen
 * date and movement type ("BEST", "RET" or "ELIEF"), and lets the user change quantities, delete
 * and undo positions and reopen the header. openBewe and the date buttons set m_datum and request
 * data from DbManager. setBeweKopf and setBewePos or setEliefBewePos store a header and its
 * positions, which sortList places in m_bestPos, and Refresh rebuilds one row per position plus
 * eight dummy rows; each row's callbacks are bound to that row's index in m_list. Edits change the
 * BewePos objects in place, adjust the header totals by differences and set m_bestHasChanged, and
 * AutoSave writes everything before the date or the screen changes and when the app loses focus.
 * Yes/No popups are answered through DALSALINConstant.CurrentMeldButton, which Update polls every
 * frame against several pending-question flags.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AdvancedInputFieldPlugin;
using DG.Tweening;
using Doozy.Engine.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class BewegungView : MonoBehaviour {
    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so it is null before this component wakes and after
    /// it is destroyed.
    /// </summary>
    public static BewegungView Instance;

    /// <summary>
    /// Height of a collapsed row. The 130 is only a starting value: Start replaces it with the
    /// ContentPrefab height, and ItemClicked, OnBeginDrag and doCloseAllButCurrent compare row
    /// heights with it to tell open rows from closed ones.
    /// </summary>
    private float m_close_height = 130f;
    /// <summary>
    /// Extra height an open row needs for its input panel. Start adds it to the closed height, so a
    /// prefab 130 high opens to 345.
    /// </summary>
    private readonly float m_input_height = 215f;
    /// <summary>
    /// Current target height of the position options popup. OptionsClick gives each visible option
    /// a third of m_popup_size_init, so two options give 550 / 3 * 2 ≈ 366.7.
    /// </summary>
    private float m_popup_size = 550f;
    /// <summary>
    /// Current target height of the header options popup. changeKopfSizeOptions gives each visible
    /// option a sixth of 850, so four options give about 566.7.
    /// </summary>
    private float m_popup_kopf_size = 850f;
    private readonly float m_popup_size_init = 550f;
    private readonly float m_popup_kopf_size_init = 850f;
    /// <summary>
    /// Allowed movement in pixels on each axis between press and release. Within it, isMouseOK
    /// treats the gesture as a tap and not as a scroll or a drag.
    /// </summary>
    private readonly int m_mouse_toleranz = 5;
    public TMP_Text Title;
    public TMP_Text Datum;
    public TMP_Text Info;
    public Transform ContentList;
    public Transform HauptPanel;
    public GameObject ContentPrefab;
    public GameObject ContentPrefabDummy;
    public ScrollRect ScrollView;
    public GameObject AddPosButton;
    public GameObject PosOptions;
    public GameObject KopfOptions;
    public GameObject PosOptionsOverlay;
    public GameObject KopfOptionsOverlay;
    public GameObject QuickInput;
    public TMP_Text Gesamtmenge;
    public TMP_Text Gesamtwert;
    public GameObject GesamtBild;
    public GameObject WKorbButton;
    public GameObject PanelDatum;
    public GameObject LabBest;
    public GameObject LabELief;
    public GameObject LabKorr;
    /// <summary>
    /// Instance of the QuickInput prefab created in Start. openQuickInPut toggles it, and
    /// m_isQuickInputVisible records its state; displayInfo also reads that flag to place the
    /// scroll view.
    /// </summary>
    private GameObject m_quickInput;
    private bool m_isQuickInputVisible;
    /// <summary>
    /// Index for the next row. ChildKiller resets it to 0 and CreateContent and CreateDummy
    /// increment it, so it stays equal to m_list.Count. Each row's button callbacks capture the
    /// value it has when the row is built.
    /// </summary>
    private int m_index;
    /// <summary>
    /// Index of the first dummy row. Entries below it are real positions, and doCloseAllButCurrent
    /// and KillDummy both depend on that split.
    /// </summary>
    private int m_index_dummy;
    /// <summary>
    /// Per-row references (panel, fields, buttons, article), in the same order as the rows under
    /// ContentList. Row callbacks index into it.
    /// </summary>
    private List<ArtikelContent> m_list;
    private float m_open_height;
    private bool m_mit_kommentar;
    private bool m_kopfOptions_visible;
    /// <summary>
    /// Sorted positions of the current header, or null when none are loaded. A LINQ OrderBy result
    /// is deferred, so each enumeration sorts the underlying list again. Positions are added or
    /// removed by building a new list and passing it to sortList.
    /// </summary>
    private IOrderedEnumerable<BewePos> m_bestPos;
    private BeweKopf m_bestKopf;
    private string m_bewe_id;
    /// <summary>
    /// Passed to ArtikelSuchen.showView. openBewe sets it to true, and the first article search
    /// after that sets it to false.
    /// </summary>
    private bool m_first_time = true;
    /// <summary>
    /// Date shown and edited. Every DbManager request and every limit check is made for this date.
    /// </summary>
    private DateTime m_datum;
    /// <summary>
    /// Last order date for m_datum, taken from the customer. displayInfo compares it with today,
    /// and checkEingabeErlaubt rejects "BEST" edits after it.
    /// </summary>
    private DateTime m_bestellLimit;
    /// <summary>
    /// Screen position of the last left-button press, recorded in Update. isMouseOK and the
    /// placement of both option popups read it.
    /// </summary>
    private Vector3 m_mouseDownPosition;
    /// <summary>
    /// Set by every edit and reset by AutoSave. AutoSave writes only while it is true.
    /// </summary>
    private bool m_bestHasChanged;
    /// <summary>
    /// Which action asked the favourite question: "POS" leads to article search on Nein, anything
    /// else to the quick input.
    /// </summary>
    private string m_askFavoriteSender = "";
    private bool m_askFavoriteKopie;
    /// <summary>
    /// Row whose typed quantity differs from the shown one when doCloseAllButCurrent closes it; -1
    /// means no question is pending.
    /// </summary>
    private int m_askMengeIndex = -1;
    /// <summary>
    /// Last position removed by deletePos and its row index. Update puts them back when
    /// DoBestPosDelUndo is set. Only one deletion is kept, because a second deletion overwrites
    /// both.
    /// </summary>
    private BewePos m_undo_pos;
    private int m_undo_index = -1;
    /// <summary>
    /// Quantity field that was rejected for a wrong delivery unit. Update focuses it again after
    /// the message is answered.
    /// </summary>
    private AdvancedInputField m_goInputField;
    /// <summary>
    /// Pending answer to doReopen's unlock question.
    /// </summary>
    private bool m_askBestNochOffnen;

    private void Awake() {
        Instance = this;
        // disableOptions already uses PosOptions and KopfOptions here, before Start, so both must
        // be assigned on the component.
        disableOptions();
    }

    // Use this for initialization
    private void Start() {
        // Uses the real prefab height, so the open and closed height comparisons match the rows
        // that are actually built.
        m_close_height = ContentPrefab.GetComponent<RectTransform>().rect.height;
        // Example: a prefab 120 high gives an open height of 120 + 215 = 335.
        m_open_height = m_close_height + m_input_height;
        m_list = new List<ArtikelContent>();
        m_bestHasChanged = false;

        // The quick input starts collapsed: its height goes to 0 with a zero-length tween and the
        // object is deactivated, so openQuickInPut can grow it later.
        m_quickInput = Instantiate(QuickInput, HauptPanel, false);
        if(m_quickInput.GetComponent<RectTransform>() != null) {
            m_quickInput.GetComponent<RectTransform>().DOSizeDelta(new Vector2(m_quickInput.GetComponent<RectTransform>().sizeDelta.x, 0), 0);
        }
        m_quickInput.SetActive(false);
    }

    private void OnDestroy() {
        Instance = null;
    }

    private void OnApplicationFocus(bool hasFocus) {
        // Any unsaved edit is written as soon as the app loses focus. On regaining focus only
        // DbManager.getLastImportDatum is called.
        if(hasFocus == false) {
            AutoSave();
        } else {
            DbManager.Instance.getLastImportDatum();
        }
    }
    private void OnApplicationPause(bool pauseStatus) {
        // Pausing (for example going to the background on a phone) saves in the same way as losing
        // focus.
        if(pauseStatus == true) {
            AutoSave();
        }
    }

    /// <summary>
    /// Replaces m_bestPos with the given list ordered by the global sort key: description or
    /// article ID, ascending or descending. Any other key leaves m_bestPos as it was. The result
    /// keeps a reference to p_pos and does not copy it.
    /// </summary>
    public void sortList(List<BewePos> p_pos) {
        if(DALSALINConstant.CurrentArtSort == "BEZ_ASC") {
            m_bestPos = p_pos.OrderBy(x => x.ArtBez);
        } else if(DALSALINConstant.CurrentArtSort == "ID_ASC") {
            m_bestPos = p_pos.OrderBy(x => x.ArtID);
        } else if(DALSALINConstant.CurrentArtSort == "BEZ_DESC") {
            m_bestPos = p_pos.OrderByDescending(x => x.ArtBez);
        } else if(DALSALINConstant.CurrentArtSort == "ID_DESC") {
            m_bestPos = p_pos.OrderByDescending(x => x.ArtID);
        }
    }

    public void setSort() {
        // Saves first. The current positions are then turned into a list in their old order,
        // sorted again with the current key, and the rows are rebuilt.
        AutoSave();
        if(m_bestPos != null) {
            sortList(m_bestPos.ToList());
            Refresh();
        }
    }

    public void disableOptions() {
        // Both popups shrink to height 0 over 0.3 s and are deactivated together with their
        // overlays only when the tween completes. m_kopfOptions_visible is cleared right away.
        PosOptions.GetComponent<RectTransform>().DOSizeDelta(new Vector2(PosOptions.GetComponent<RectTransform>().sizeDelta.x, 0), 0.3f).OnComplete(() => { PosOptions.SetActive(false); PosOptionsOverlay.SetActive(false); }).SetEase(Ease.InBack);
        KopfOptions.GetComponent<RectTransform>().DOSizeDelta(new Vector2(KopfOptions.GetComponent<RectTransform>().sizeDelta.x, 0), 0.3f).OnComplete(() => { KopfOptions.SetActive(false); KopfOptionsOverlay.SetActive(false); }).SetEase(Ease.InBack);
        m_kopfOptions_visible = false;
    }

    // Update is called once per frame
    private void Update() {
        if(Input.GetMouseButtonDown(0)) {
            // The press position is stored at mouse-down, so a later tap handler can check how far
            // the pointer moved.
            m_mouseDownPosition = Input.mousePosition;
        }

        // Undo of the last deletePos. The stored position is appended and sorted again, its hidden
        // row is shown again and the totals get back the quantity and quantity × price, for
        // example +3 and +7.50 for 3 at 2.50. The flag is cleared first so this runs only once.
        if(DALSALINConstant.DoBestPosDelUndo == true && m_undo_pos != null) {
            DALSALINConstant.DoBestPosDelUndo = false;
            List<BewePos> l_list = m_bestPos.ToList();
            l_list.Add(m_undo_pos);
            sortList(l_list);
            m_list[m_undo_index].ContentPanel.SetActive(true);
            m_bestKopf.Gesamtmenge = m_bestKopf.Gesamtmenge + Utils.DecimalParse(m_undo_pos.Menge);
            m_bestKopf.Gesamtwert = m_bestKopf.Gesamtwert + Utils.DecimalParse(m_undo_pos.Menge * m_undo_pos.Preis);
            showTotal();
            m_undo_index = -1;
            m_undo_pos = null;
        }

        // Popup answers arrive through DALSALINConstant.CurrentMeldButton (1 = "Ja", any other
        // non-zero = "Nein"). Each pending question has its own flag, and the flag is cleared
        // before it is acted on, so an answer is handled only once.
        if(m_askFavoriteKopie == true && DALSALINConstant.CurrentMeldButton != 0) {
            m_askFavoriteKopie = false;
            // Ja opens the favourite picker. Any other answer continues with what the user had
            // started in beforeAddPos: article search for "POS", otherwise the quick input.
            if(DALSALINConstant.CurrentMeldButton == 1) {
                UIPopupManager.AddToQueue(UIPopupManager.GetPopup("Favorite_auswahl"));
                FavoriteAuswahl.Instance.showFavorite();
            } else {
                if(m_askFavoriteSender == "POS")
                    openArtikelSuchen();
                else
                    openQuickInPut();
                m_askFavoriteSender = "";

            }
        }

        // Confirms deleting the header. On Ja the header is deleted through DbManager, the
        // reminder for its type is removed ("ELIEF" only when the header's date is today) and the
        // rows are cleared. CurrentMeldButton is reset only on that path.
        if(DALSALINConstant.BeweDelete == true && DALSALINConstant.CurrentMeldButton != 0) {
            DALSALINConstant.BeweDelete = false;
            if(DALSALINConstant.CurrentMeldButton == 1 && m_bestKopf != null) {
                DbManager.Instance.DeleteBewegung(m_bestKopf);
                if(m_bestKopf.BeweId == "BEST") {
                    ScheduleNotifcation.DeleteBestNotification(Utils.DateTimeParse(m_bestKopf.Datum));
                }else if(m_bestKopf.BeweId == "ELIEF") {
                    if(Utils.DateTimeParse(m_bestKopf.Datum) == DateTime.Today) {
                        ScheduleNotifcation.DeleteEliefNotification();
                    }
                }
                ClearPos();
                DALSALINConstant.CurrentMeldButton = 0;
            }
        }
        // Runs once the message from BestellClicked is closed with any button, and puts the cursor
        // back into the rejected quantity field.
        if(m_goInputField != null && DALSALINConstant.CurrentMeldButton != 0) {
            m_goInputField.ManualSelect(BeginEditReason.PROGRAMMATIC_SELECT);
            m_goInputField = null;
            DALSALINConstant.CurrentMeldButton = 0;
        }
        // Answer to doReopen. Ja sets the header back to InBearbeitung, marks it changed, adds the
        // reminder for its type again, redraws the totals and saves at once. Any answer clears the
        // button.
        if(DALSALINConstant.CurrentMeldButton != 0 && m_askBestNochOffnen == true) {
            m_askBestNochOffnen = false;
            if(DALSALINConstant.CurrentMeldButton == 1 && m_bestKopf != null) {
                m_bestHasChanged = true;
                m_bestKopf.Status = (int)DALSALINConstant.BeweStatus.InBearbeitung;
                if(m_bestKopf.BeweId == "BEST") {
                    ScheduleNotifcation.AddBestNotification(Utils.DateTimeParse(m_bestKopf.Datum));
                }else if(m_bestKopf.BeweId == "ELIEF") {
                    ScheduleNotifcation.AddEliefNotification();
                }
                showTotal();
                AutoSave();
            }

            DALSALINConstant.CurrentMeldButton = 0;
        }
        // Answer to the "Menge übernehmen" question from doCloseAllButCurrent. The row index is
        // copied and the field cleared first. Ja commits that row's typed quantity through
        // BestellClicked, as if its order button had been pressed.
        if(DALSALINConstant.CurrentMeldButton != 0 && m_askMengeIndex != -1) {
            int l_index = m_askMengeIndex;
            m_askMengeIndex = -1;

            if(DALSALINConstant.CurrentMeldButton == 1) { //Ja
                BestellClicked(m_list[l_index].Art.Id, m_list[l_index].ContentPanel.GetComponent<ContentArtikelHolder>(), m_list[l_index].ContentPanel.GetComponent<ContentArtikelHolder>().Input);
            }
            DALSALINConstant.CurrentMeldButton = 0;

        }

        // Keyboard shortcuts act only while no popup is visible and, for every key, only while
        // this view is shown. Escape leaves the view. Plus (opening the quick input and focusing
        // its article field) and minus (adding a position) act only while CurrentArtPanelIndex is
        // -1. Up, down and Enter act on the row at CurrentArtPanelIndex.
        if(!UIPopup.AnyPopupVisible) {
            if(Input.GetKeyDown(KeyCode.Escape)) {
                if(ViewManager.Instance.BewegungView.IsVisible) {
                    OnMainClick();
                }
            }else if (Input.GetKeyDown(KeyCode.Plus) || Input.GetKeyDown(KeyCode.KeypadPlus)) {
                if(ViewManager.Instance.BewegungView.IsVisible && DALSALINConstant.CurrentArtPanelIndex == -1) {
                    openQuickInPut();
                    if(m_isQuickInputVisible) {
                        m_quickInput.GetComponent<QuickInput>().Artikel.ManualSelect(BeginEditReason.PROGRAMMATIC_SELECT);
                    }
                }
            } else if (Input.GetKeyDown(KeyCode.UpArrow)) {
                if(ViewManager.Instance.BewegungView.IsVisible && DALSALINConstant.CurrentArtPanelIndex != -1) {
                    // Example: an open row showing 6 with a delivery unit of 6 under "BEST"
                    // becomes 12 on up arrow and 0 on down arrow.
                    PlusMinusClicked(DALSALINConstant.CurrentArtPanelIndex, true, m_list[DALSALINConstant.CurrentArtPanelIndex].ContentPanel.GetComponent<ContentArtikelHolder>().getInputField());
                }
            }else if (Input.GetKeyDown(KeyCode.DownArrow)) {
                if(ViewManager.Instance.BewegungView.IsVisible && DALSALINConstant.CurrentArtPanelIndex != -1) {
                    PlusMinusClicked(DALSALINConstant.CurrentArtPanelIndex, false, m_list[DALSALINConstant.CurrentArtPanelIndex].ContentPanel.GetComponent<ContentArtikelHolder>().getInputField());
                }
            }else if (Input.GetKeyDown(KeyCode.Minus) || Input.GetKeyDown(KeyCode.KeypadMinus)) {
                if(ViewManager.Instance.BewegungView.IsVisible && DALSALINConstant.CurrentArtPanelIndex == -1) {
                    AddPosClick();
                }
            }else if (Input.GetKeyDown(KeyCode.KeypadEnter) || Input.GetKeyDown(KeyCode.Return)) {
                if(DALSALINConstant.CurrentArtPanelIndex!= -1 && ViewManager.Instance.BewegungView.IsVisible) {
                    // Enter commits the row like its order button. Setting the index back to -1
                    // enables plus and minus again.
                    BestellClicked(Utils.IntParse(m_list[DALSALINConstant.CurrentArtPanelIndex].ContentPanel.GetComponent<ContentArtikelHolder>().Art_id.text), m_list[DALSALINConstant.CurrentArtPanelIndex].ContentPanel.GetComponent<ContentArtikelHolder>(), m_list[DALSALINConstant.CurrentArtPanelIndex].ContentPanel.GetComponent<ContentArtikelHolder>().getInputField());
                    DALSALINConstant.CurrentArtPanelIndex = -1;
                }
            }
            
                // Runs every frame while no popup is visible, whichever key was pressed, with a
                // step of 0.01.
                ViewManager.doMouseWheel(ViewManager.Instance.BewegungView, ScrollView, 0.01f);
            
        }
    }

    private void openArtikelSuchen() {
        // Hides this view and opens article search with this view as its owner. m_first_time is
        // true only for the first search after openBewe.
        ViewManager.Instance.BewegungView.Hide();
        ArtikelSuchen.Instance.showView(this, m_first_time);
        m_first_time = false;
    }

    //
    // Getter & Setter
    //
    public DateTime getDatum() {
        return m_datum;
    }

    public DateTime getBestellLimitDatum() {
        return m_bestellLimit;
    }

    public void openBewe(String p_bewe_id) {
        // For "BEST" the start date is today plus the customer's limit-day offset, for example
        // tomorrow with an offset of 1. Every other type starts today.
        m_bewe_id = p_bewe_id;
        if(m_bewe_id == "BEST") {
            m_datum = DateTime.Today.AddDays(DALSALINConstant.CurrentKunde.getBestLimitTagToday());
        } else {
            m_datum = DateTime.Today;
        }
        // The limit date depends on m_datum, so it can only be computed after the date is set.
        m_bestellLimit = DALSALINConstant.CurrentKunde.getBestellLimitDatum(m_datum);
        Datum.text = Utils.getTagBez(m_datum.DayOfWeek) + " " + m_datum.ToShortDateString();
        if(m_bewe_id == "BEST") {
            DALSALINConstant.In_Elief = false;
            Title.text = "Bestellung";
            AddPosButton.SetActive(true);
        } else if(m_bewe_id == "RET") {
            DALSALINConstant.In_Elief = false;
            Title.text = "Retouren für";
            AddPosButton.SetActive(true);
        } else if(m_bewe_id == "ELIEF") {
            // In_Elief is a global flag. It is set only here for "ELIEF" and cleared for the other
            // two types and by OnMainClick.
            DALSALINConstant.In_Elief = true;
            Title.text = "Lieferavis Korrekturen";
            AddPosButton.SetActive(false);
        }
        // The header options need the type before changeKopfSizeOptions decides which entries are
        // visible.
        KopfOptions.GetComponent<KopfOptions>().BeweID = m_bewe_id;
        changeKopfSizeOptions();
        showBest();
        displayInfo();
        // Data is requested only after the screen is shown and the info line is laid out.
        // m_first_time is then reset for the next article search.
        DbManager.Instance.getBewegung(p_bewe_id, DALSALINConstant.CurrentUser.ConnectKompTyp, DALSALINConstant.CurrentUser.ConnectKompId, Utils.ToDEShortDateSting(m_datum));
        m_first_time = true;
    }

    private void changeKopfSizeOptions() {
        // Counting starts at six header options. "ELIEF" removes one. Without favourites the
        // favourite entry is hidden. With favourites, every type except "BEST" hides both
        // favourite and order-time entries. Examples: "RET" with favourites gives 4 (≈566.7 px);
        // "ELIEF" with favourites gives 3 (425 px).
        int l_nb_option = 6;
        if(m_bewe_id == "ELIEF") {
            l_nb_option--;
        }

        if(DALSALINConstant.CurrentUser.KzFavorite == false) {
            KopfOptions.GetComponent<KopfOptions>().setFavoriteVisible(false);
            l_nb_option--;
        } else {
            if(m_bewe_id != "BEST") {
                KopfOptions.GetComponent<KopfOptions>().setFavoriteVisible(false);
                l_nb_option--;
                KopfOptions.GetComponent<KopfOptions>().setBestUhrzeitVisible(false);
                l_nb_option--;
            } else {

                KopfOptions.GetComponent<KopfOptions>().setBestUhrzeitVisible(true);
                KopfOptions.GetComponent<KopfOptions>().setFavoriteVisible(true);
            }
        }
        m_popup_kopf_size = ((m_popup_kopf_size_init / 6) * l_nb_option);
    }

    public void setEliefBewePos(List<BewePos> p_pos) {
        // Keeps only the "ELIEF" positions and sets their Menge3 to the sum of Menge of the "BEST"
        // positions with the same article. For example, "BEST" lines of 4 and 2 for article 7 give
        // Menge3 = 6. The break credits only the first "ELIEF" line of an article.
        List<BewePos> l_liste_e = new List<BewePos>();

        foreach(var l_pos in p_pos.Where(x => x.BeweID == "ELIEF")) {
            // Menge3 is reset first, so loading the same objects again does not add the "BEST"
            // quantities twice.
            l_pos.Menge3 = 0;
            l_liste_e.Add(l_pos);
        }
        foreach(var l_pos in p_pos.Where(x => x.BeweID == "BEST")) {
            foreach(var l_pose in l_liste_e) {
                if(l_pose.ArtID == l_pos.ArtID) {
                    l_pose.Menge3 = Utils.DecimalParse(l_pose.Menge3) + Utils.DecimalParse(l_pos.Menge);
                    break;
                }
            }
        }


        sortList(l_liste_e);
        Refresh();
    }

    public void setBewePos(List<BewePos> p_pos) {
        // Positions for "BEST" and "RET" are shown as delivered, only sorted.
        sortList(p_pos);
        Refresh();
    }

    public void setBeweKopf(BeweKopf p_kopf) {
        m_bestKopf = p_kopf;
    }

    public void setHasChanged() {
        m_bestHasChanged = true;
    }

    public String getBeweKopfID() {
        // Needs a loaded header; m_bestKopf is null after ClearPos or before any header is set.
        return m_bestKopf.ID;
    }

    public BeweKopf GetBeweKopf() {
        return m_bestKopf;
    }

    public IOrderedEnumerable<BewePos> GetBewePos() {
        return m_bestPos;
    }

    private void recalcTotal() {
        // Only for "ELIEF" are the totals summed again from all positions, for example (2 × 1.50)
        // + (3 × 4) gives 5 pieces and 15.00. The other types keep the running totals that each
        // edit adjusts by its difference.
        decimal? l_menge = 0, l_wert = 0;
        if(m_bewe_id == "ELIEF") {
            foreach(BewePos l_pos in m_bestPos) {
                l_menge += l_pos.Menge;
                l_wert += l_pos.Preis * l_pos.Menge;
            }
            m_bestKopf.Gesamtmenge = l_menge.Value;
            m_bestKopf.Gesamtwert = l_wert.Value;
        }

    }

    public void showTotal() {
        // The badge is red with white text while the header is InBearbeitung, and recalcTotal runs
        // only then. It is green with black text for any higher status. Lower statuses keep
        // whatever colours were set before.
        if(m_bestKopf != null) {
            if(m_bestKopf.Status == (int)DALSALINConstant.BeweStatus.InBearbeitung) {
                GesamtBild.GetComponent<Image>().color = Color.red;
                Gesamtmenge.color = Color.white;
                recalcTotal();
            } else if(m_bestKopf.Status > (int)DALSALINConstant.BeweStatus.InBearbeitung) {
                GesamtBild.GetComponent<Image>().color = Color.green;
                Gesamtmenge.color = Color.black;
            }
            Gesamtmenge.SetText(Utils.FormatNumber(m_bestKopf.Gesamtmenge));
            if(DALSALINConstant.CurrentUser.KzPreisAnzeigen == true) {
                // The value is shown only for users allowed to see prices, in PreisFormat followed
                // by the currency's short name.
                Gesamtwert.SetText(m_bestKopf.Gesamtwert.ToString(DALSALINConstant.PreisFormat) + DALSALINConstant.CurrentUser.Waer_Kurz);
                Gesamtwert.gameObject.SetActive(true);
            } else {
                Gesamtwert.gameObject.SetActive(false);
            }
            GesamtBild.SetActive(true);
        } else {
            // With no header both the badge and the value are hidden.
            GesamtBild.SetActive(false);
            Gesamtwert.gameObject.SetActive(false);
        }
    }

    public void ClearPos() {
        // Destroys the rows, forgets header and positions, hides the totals and empties the popup
        // queue, leaving the screen blank for the current date.
        ChildKiller();
        m_bestKopf = null;
        m_bestPos = null;
        showTotal();
        UIPopupManager.ClearQueue();
    }

    public void KillDummy() {
        // Removes the eight dummy rows that CreateDummy appended. Every child from m_index_dummy
        // on is destroyed, and list entries are removed from m_index_dummy + 7 down to
        // m_index_dummy, counting backwards so the indexes still to be removed do not shift.
        // m_index then points at the first free slot again.
        if(m_list.Count > 0) {
            int l_index = 0;
            foreach(Transform l_child in ContentList) {
                if(l_index >= m_index_dummy) {
                    Destroy(l_child.gameObject);
                }
                l_index++;
            }
            l_index = (m_index_dummy + 7);
            for(; l_index >= m_index_dummy; l_index--) {
                m_list.RemoveAt(l_index);
            }
            m_index = m_index_dummy;
        }
    }

    public void CreateDummy() {
        // Appends eight filler rows after the real positions. Tapping one only closes any open
        // row. Their entries get only panel, field and button references, no PosId and no article.
        m_index_dummy = m_index;
        for(int l_i = 0; l_i < 8; l_i++) {
            GameObject l_go = Instantiate(ContentPrefabDummy, ContentList, false);
            l_go.GetComponent<ContentArtikelHolder>().Button.AddEventListener2(m_index, l_go.GetComponent<ContentArtikelHolder>().ContentPanel, ItemDummyClicked);
            ArtikelContent l_li = new ArtikelContent();
            l_li.ContentPanel = l_go.GetComponent<ContentArtikelHolder>().ContentPanel;
            l_li.InputPanel = l_go.GetComponent<ContentArtikelHolder>().InputPanel;
            l_li.MengeField = l_go.GetComponent<ContentArtikelHolder>().Menge;
            l_li.BezField = l_go.GetComponent<ContentArtikelHolder>().Bezeichnung;
            l_li.Button = l_go.GetComponent<ContentArtikelHolder>().Button;
            l_li.InfoTextImage = l_go.GetComponent<ContentArtikelHolder>().InfoTextImage;
            l_li.ChangeImage = l_go.GetComponent<ContentArtikelHolder>().ChangeImage;

            m_list.Add(l_li);
            m_index++;
        }
    }

    public void Refresh() {
        // Rebuilds every row from m_bestPos in its current sort order: old rows are destroyed, the
        // info line is updated, one row is built per position, the dummies are added and the
        // totals are redrawn. When m_bestPos is null the rows are still cleared. The view always
        // scrolls back to the top.
        ChildKiller();
        displayInfo();
        if(m_bestPos != null) {
            ChildKiller();
            foreach(BewePos l_pos in m_bestPos) {
                CreateContent(l_pos.ID, l_pos.ArtID, l_pos.ArtBez, Utils.DecimalParse(l_pos.Menge), l_pos.Preis, l_pos.Kommentar, l_pos.Status, Utils.DecimalParse(l_pos.Menge2), Utils.DecimalParse(l_pos.Menge3));
            }
            CreateDummy();
            showTotal();
        }
        UIPopupManager.ClearQueue();
        ScrollView.verticalNormalizedPosition = 1;
    }

    public String getBeweStatusBez() {
        // For "BEST" the message is fixed. Other types take their noun from Title with " für"
        // removed, so "Retouren für" becomes "Retouren sind noch offen.". Any status other than
        // InBearbeitung and Freigegeben gets the "abgeholt" text. Without a header the result is
        // an empty string.
        String l_retVal = "";
        if(m_bestKopf != null) {
            if(m_bewe_id == "BEST") {
                if(m_bestKopf.Status == (int)DALSALINConstant.BeweStatus.InBearbeitung) {
                    l_retVal = "Bestellung ist noch offen.";
                } else if(m_bestKopf.Status == (int)DALSALINConstant.BeweStatus.Freigegeben) {
                    l_retVal = "Bestellung ist freigegeben.";
                } else {
                    l_retVal = "Bestellung ist abgeholt.";
                }
            } else {

                if(m_bestKopf.Status == (int)DALSALINConstant.BeweStatus.InBearbeitung) {
                    l_retVal = Title.text.Replace(" für", "") + " sind noch offen.";
                } else if(m_bestKopf.Status == (int)DALSALINConstant.BeweStatus.Freigegeben) {
                    l_retVal = Title.text.Replace(" für", "") + " sind freigegeben.";
                } else {
                    l_retVal = Title.text.Replace(" für", "") + " sind abgeholt.";
                }
            }
        }
        return l_retVal;
    }

    public void doReopen(String p_importLock) {
        // Takes an import-lock value as text. "false" in any letter case means the header may be
        // unlocked: the user is asked, and m_askBestNochOffnen hands the answer to Update. Any
        // other value only shows a message. CurrentMeldButton is zeroed before asking, so an
        // earlier answer is not taken for this one.
        UIPopupManager.ClearQueue();
        if(p_importLock.ToLower() == "false") {
            // IndexOf matches any ID that contains "BEST", while "RET" and "ELIEF" must match
            // exactly.
            if(m_bewe_id.IndexOf("BEST") > -1) {
                DALSALINConstant.CurrentMeldButton = 0;
                m_askBestNochOffnen = true;
                Utils.AskMeldung("Die Bestellung ist gesperrt!", "Die Bestellung ist schon freigegeben.\nWollen Sie die Bestellung zu Änderung entsperren?", "Ja", "Nein");
            } else if(m_bewe_id == "RET") {
                DALSALINConstant.CurrentMeldButton = 0;
                m_askBestNochOffnen = true;
                Utils.AskMeldung("Die Retoure ist gesperrt!", "Die Retoure ist schon freigegeben.\nWollen Sie die Retoure zu Änderung entsperren?", "Ja", "Nein");
            } else if(m_bewe_id == "ELIEF") {
                DALSALINConstant.CurrentMeldButton = 0;
                m_askBestNochOffnen = true;
                Utils.AskMeldung("Bearbeitung gesperrt!", "Der Lieferavis ist schon freigegeben.\nWollen Sie der Lieferavis zu Änderung entsperren?", "Ja", "Nein");
            }
        } else {
            if(m_bewe_id.IndexOf("BEST") > -1) {
                Utils.ShowMeldung("Die Bestellung ist gesperrt!", "Die Bestellung kann für den " + m_datum.ToShortDateString() + " nicht mehr geöffnet werden!");
            } else if(m_bewe_id == "RET") {
                Utils.ShowMeldung("Die Retoure ist gesperrt!", "Retouren können für den " + m_datum.ToShortDateString() + " nicht mehr geöffnet werden!");
            } else if(m_bewe_id == "ELIEF") {
                Utils.ShowMeldung("Bearbeitung gesperrt!", "Lieferavis kann für den " + m_datum.ToShortDateString() + " nicht mehr bearbeitet werden!");
            }
        }
    }

    public void reOpenBewe() {
        disableOptions();
        // Acts on the header status. A released header whose date and time still allow input (the
        // release check is skipped, since the header is released) and that has no local import
        // lock leads to a lock query through DbManager. Everything else, including Abgeholt,
        // InBearbeitung or a missing header, only shows a message.
        if(m_bestKopf != null && m_bestKopf.Status == (int)DALSALINConstant.BeweStatus.Freigegeben) {
            if(checkEingabeErlaubt(false, false) && m_bestKopf.KzImportLock == false) {
                DbManager.Instance.getImportLock(m_bewe_id, DALSALINConstant.CurrentUser.ConnectKompTyp, DALSALINConstant.CurrentUser.ConnectKompId, Utils.ToDEShortDateSting(m_datum));
            }else if(m_bewe_id.IndexOf("BEST") > -1) {
                Utils.ShowMeldung("Die Bestellung ist gesperrt!", "Die Bestellung kann für den " + m_datum.ToShortDateString() + " nicht mehr geöffnet werden!");
            } else if(m_bewe_id == "RET") {
                Utils.ShowMeldung("Die Retoure ist gesperrt!", "Retouren können für den " + m_datum.ToShortDateString() + " nicht mehr geöffnet werden!");
            } else if(m_bewe_id == "ELIEF") {
                Utils.ShowMeldung("Bearbeitung gesperrt!", "Lieferavis kann für den " + m_datum.ToShortDateString() + " nicht mehr bearbeitet werden!");
            }
        } else if(m_bestKopf != null && m_bestKopf.Status == (int)DALSALINConstant.BeweStatus.Abgeholt) {
            if(m_bewe_id.IndexOf("BEST") > -1) {
                Utils.ShowMeldung("Die Bestellung ist gesperrt!", "Bestellung würde schon abgeholt und kann daher nicht mehr für den " + m_datum.ToShortDateString() + " geöffnet werden!");
            } else if(m_bewe_id == "RET") {
                Utils.ShowMeldung("Die Retoure ist gesperrt!", "Retouren würden schon abgeholt und können daher nicht mehr für den " + m_datum.ToShortDateString() + " geöffnet werden!");
            } else if(m_bewe_id == "ELIEF") {
                Utils.ShowMeldung("Bearbeitung gesperrt!", "Lieferavis würde schon abgeholt und kann daher nicht mehr für den " + m_datum.ToShortDateString() + " bearbeitet werden!");
            }
        } else if(m_bestKopf != null && m_bestKopf.Status == (int)DALSALINConstant.BeweStatus.InBearbeitung) {
            if(m_bewe_id.IndexOf("BEST") > -1) {
                Utils.ShowMeldung("", "Bestellung für den " + m_datum.ToShortDateString() + " ist noch nicht freigegeben!");
            } else if(m_bewe_id == "RET") {
                Utils.ShowMeldung("", "Retoure für den " + m_datum.ToShortDateString() + " ist noch nicht freigegeben!");
            } else if(m_bewe_id == "ELIEF") {
                Utils.ShowMeldung("", "Lieferavis für den " + m_datum.ToShortDateString() + " ist noch nicht freigegeben!");
            }
        } else if(m_bestKopf == null) {
            if(m_bewe_id.IndexOf("BEST") > -1) {
                Utils.ShowMeldung("", "Kein Bestellung für den " + m_datum.ToShortDateString() + " vorhanden!");
            } else if(m_bewe_id == "RET") {
                Utils.ShowMeldung("", "Kein Retoure für den " + m_datum.ToShortDateString() + " vorhanden!");
            } else if(m_bewe_id == "ELIEF") {
                Utils.ShowMeldung("", "Kein Lieferavis für den " + m_datum.ToShortDateString() + " vorhanden!");
            }
        }
    }

    /// <summary>
    /// Decides whether the current header may be edited on m_datum. Checks run in order and stop at
    /// the first failure, so at most one message is shown, and only when p_showMeld is true.
    /// p_checkFreigabe = false skips the final status check, which reOpenBewe needs for a header
    /// that is already released.
    /// </summary>
    public bool checkEingabeErlaubt(bool p_showMeld, bool p_checkFreigabe = true) {
        bool l_retval = true;
        // "BEST" is closed once today is past the order limit date. For example, a limit on the
        // 9th blocks from the 10th on.
        if(m_bewe_id.IndexOf("BEST") > -1 && DateTime.Today > m_bestellLimit) {
            l_retval = false;
            if(p_showMeld == true) {
                Utils.ShowMeldung("Die Bestellung ist nicht mehr möglich!", "Eine Bestellung ist für diesen Tag nicht mehr möglich da die Bestellfrist abgelaufen ist.\nSiehe auch Bestellfristen.");
            }
        } else if(m_bewe_id.IndexOf("RET") > -1 && m_datum > DateTime.Today) {
            l_retval = false;
            if(p_showMeld == true) {
                Utils.ShowMeldung("Die Retoure ist gesperrt!", "Eine Retourenerfassung ist noch nicht möglich.");
            }
        } else {

            // Returns are accepted back to AnzahlTagRet days ago. With 3 days and today the 10th,
            // the 7th is allowed and the 6th is rejected.
            if(m_bewe_id.IndexOf("RET") > -1 && m_datum < DateTime.Today.AddDays(-DALSALINConstant.CurrentKunde.AnzahlTagRet)) {
                l_retval = false;
                if(p_showMeld) {
                    Utils.ShowMeldung("Die Retoure ist gesperrt!", "Eine Retourenerfassung ist nicht mehr möglich. Bitte setzen Sie sich mit ihrem Lieferanten in Verbindung.");
                }
            }
            // "ELIEF" can be edited only on its own date, neither before nor after.
            if(m_bewe_id.IndexOf("ELIEF") > -1 && m_datum > DateTime.Today) {
                l_retval = false;
                if(p_showMeld) {
                    Utils.ShowMeldung("Bearbeitung gesperrt!", "Für diesen Liefertag ist noch kein Lieferavis vorhanden.");
                }
            } else if(m_bewe_id.IndexOf("ELIEF") > -1 && m_datum < DateTime.Today) {
                l_retval = false;
                if(p_showMeld) {
                    Utils.ShowMeldung("Bearbeitung gesperrt!", "Eine Lieferavis kann nur am Liefertag bearbeitet werden.\nBitte setzen Sie sich mit ihrem Lieferanten in Verbindung.");
                }
            }
        }
        if(l_retval == true && m_bewe_id.IndexOf("RET") > -1) {

            // Connect status 2 blocks "RET" even when the date rules pass.
            if(m_bestKopf != null && m_bestKopf.ConnectStatus == 2) {
                l_retval = false;
                if(p_showMeld) {
                    Utils.ShowMeldung("Die Retoure ist gesperrt!", "Eine Retourenerfassung ist nicht mehr möglich. Bitte setzen Sie sich mit ihrem Lieferanten in Verbindung.");
                }
            }
        }
        if(l_retval == true && m_bewe_id.IndexOf("ELIEF") > -1) {
            if(m_bestKopf != null && m_bestKopf.ConnectStatus == 2) {
                l_retval = false;
                if(p_showMeld) {
                    Utils.ShowMeldung("Bearbeitung gesperrt!", "Eine Lieferavis kann nur am Liefertag bearbeitet werden.\nBitte setzen Sie sich mit ihrem Lieferanten in Verbindung.");
                }
            }
            // An empty MaxEliefUhrzeit means no time limit. Otherwise a value such as "14:30" is
            // read as a TimeSpan, and editing stops once the current time is later, from 14:30:01
            // on.
            if(l_retval == true && Utils.IsnullOrEmpty(DALSALINConstant.CurrentKunde.MaxEliefUhrzeit) == false) {
                if(new TimeSpan(DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second) > TimeSpan.Parse(DALSALINConstant.CurrentKunde.MaxEliefUhrzeit)) {
                    l_retval = false;
                    if(p_showMeld) {
                        Utils.ShowMeldung("Bearbeitung gesperrt!", "Eine Lieferavis kann nur am Liefertag bearbeitet werden.\nBitte setzen Sie sich mit ihrem Lieferanten in Verbindung.");
                    }
                }
            }
            // An "ELIEF" header must already exist; one cannot be started here.
            if(l_retval == true && m_bestKopf == null) {
                l_retval = false;
                if(p_showMeld) {
                    Utils.ShowMeldung("Bearbeitung gesperrt!", "Für diesen Liefertag ist noch kein Lieferavis vorhanden.");
                }
            }
        }
        if(l_retval == true) {
            // Final time-of-day check shared by all types, based on the limit date, the date and
            // the type.
            if(Utils.checkMaxBestellUhrzeit(m_bestellLimit, m_datum, m_bewe_id) == false) {
                l_retval = false;
                if(p_showMeld == true) {
                    Utils.ShowMeldung("Die Bestellung ist nicht mehr möglich!", "Die Bestellung für den " + m_datum.ToShortDateString() + " kann nicht mehr geändert werden!\nDie Bestellfrist ist überschritten.");
                }
            }
        }
        if(l_retval == true && p_checkFreigabe == true) {
            // With the release check on, any status other than InBearbeitung blocks editing for
            // every type.
            if(m_bestKopf != null && m_bestKopf.Status != (int)DALSALINConstant.BeweStatus.InBearbeitung && m_bewe_id.IndexOf("BEST") > -1) {
                l_retval = false;
                if(p_showMeld == true) {
                    Utils.ShowMeldung("Die Bestellung ist gesperrt!", "Die Bestellung ist schon freigegeben.\nDie Bestellung kann nicht mehr geändert werden!");
                }
            } else if(m_bestKopf != null && m_bestKopf.Status != (int)DALSALINConstant.BeweStatus.InBearbeitung && m_bewe_id == "RET") {
                l_retval = false;
                if(p_showMeld == true) {
                    Utils.ShowMeldung("Die Retoure ist gesperrt!", "Eine Retourenerfassung ist nicht mehr möglich. Bitte setzen Sie sich mit ihrem Lieferanten in Verbindung.");
                }
            } else if(m_bestKopf != null && m_bestKopf.Status != (int)DALSALINConstant.BeweStatus.InBearbeitung && m_bewe_id == "ELIEF") {
                l_retval = false;
                if(p_showMeld == true) {
                    Utils.ShowMeldung("Bearbeitung gesperrt!", "Eine Lieferavis kann nur am Liefertag bearbeitet werden.\nBitte setzen Sie sich mit ihrem Lieferanten in Verbindung.");
                }
            }

        }
        return l_retval;
    }

    //
    // Func
    //

    private void ItemDummyClicked(int p_itemIndex, GameObject p_panel) {
        // Dummy rows only close any open row, without a target. Index and panel are ignored.
        disableOptions();
        doCloseAllButCurrent(-1);
    }

    private bool isMouseOK() {
        // True when the release is within 5 px of the press on both axes. A press at (100, 200)
        // and a release at (104, 195) count as a tap; a release at (106, 200) does not.
        bool l_retValue = false;
        if(m_mouseDownPosition.x <= Input.mousePosition.x + m_mouse_toleranz && m_mouseDownPosition.x >= Input.mousePosition.x - m_mouse_toleranz &&
            m_mouseDownPosition.y <= Input.mousePosition.y + m_mouse_toleranz && m_mouseDownPosition.y >= Input.mousePosition.y - m_mouse_toleranz) {
            l_retValue = true;
        }
        return l_retValue;
    }
    private void ItemClicked(int p_itemIndex, GameObject p_panel, AdvancedInputField p_input) {
        // Opens a tapped row for editing, but only for a real tap (not a scroll), on a row that is
        // not swiped, and when checkEingabeErlaubt allows it. Other open rows are closed first,
        // which can queue the "Menge übernehmen" question.
        disableOptions();
        if(isMouseOK() == true) {
            if(p_panel.GetComponent<ContentArtikelHolder>().Button.GetComponent<SwipeToDelete>().HasSwipped() == false) {
                doCloseAllButCurrent(p_itemIndex);
                if(checkEingabeErlaubt(true, true)) {
                    // Heights are compared as int, so a fractional layout height still counts as
                    // closed.
                    if((int)p_panel.GetComponent<RectTransform>().rect.height == (int)m_close_height) {
                        p_panel.GetComponent<ContentArtikelHolder>().Button.GetComponent<SwipeToDelete>().Panel.GetComponent<Image>().color = DALSALINConstant.HoverPrimaryColor;
                        p_panel.GetComponent<ContentArtikelHolder>().setTextColor(DALSALINConstant.PrimaryButtonColor);

                        p_panel.GetComponent<ContentArtikelHolder>().InputPanel.gameObject.SetActive(true);
                        p_panel.GetComponent<RectTransform>().DOSizeDelta(new Vector2(p_panel.GetComponent<RectTransform>().sizeDelta.x, m_open_height), 0.2f);
                        // The input starts from the row's current quantity, and 0 is shown as an
                        // empty field so the user can type straight away.
                        p_input.Text = Utils.FormatNumber(p_panel.GetComponent<ContentArtikelHolder>().getMenge());
                        if(p_input.Text == "0")
                            p_input.Text = "";

                        p_input.Select();
                        p_input.ManualSelect(BeginEditReason.PROGRAMMATIC_SELECT);

                        // A row at the bottom of the list is scrolled to the middle so the opened
                        // input panel is not cut off.
                        if(UIExtensions.isScrollLast(ScrollView, p_panel.GetComponent<ContentArtikelHolder>().InputPanel.GetComponent<RectTransform>()) == true) {
                            UIExtensions.ScrollToCenter(ScrollView, p_panel.GetComponent<ContentArtikelHolder>().InputPanel.GetComponent<RectTransform>());
                        }

                    } else {
                        // A row that is already open is only highlighted again. It keeps its typed
                        // value.
                        p_panel.GetComponent<ContentArtikelHolder>().Button.GetComponent<SwipeToDelete>().Panel.GetComponent<Image>().color = DALSALINConstant.HoverPrimaryColor;
                        p_panel.GetComponent<ContentArtikelHolder>().setTextColor(DALSALINConstant.PrimaryButtonColor);
                    }
                }
            }
        }
    }

    private void CompleteCallback(GameObject p_obj) {
        p_obj.SetActive(false);
    }

    public void ChildKiller() {
        // Clears all rows and starts a new m_list. m_index goes back to 0, while m_index_dummy
        // keeps its old value until CreateDummy runs again.
        m_index = 0;
        // Unity's Destroy takes effect at the end of the frame, so the old children are still in
        // ContentList during this frame.
        foreach(Transform l_child in ContentList) {
            GameObject.Destroy(l_child.gameObject);
        }
        m_list = new List<ArtikelContent>();
    }

    private void OnBeginDrag(Button p_bt, GameObject p_contentPanel) {
        // Swiping is allowed only on closed rows of an editable header. Starting an allowed swipe
        // also closes the option popups.
        if(p_contentPanel.GetComponent<RectTransform>().rect.height == m_close_height) {
            if(checkEingabeErlaubt(false, true) == true) {
                p_bt.GetComponent<SwipeToDelete>().SwipeAllowed = true;
                disableOptions();
            } else {
                p_bt.GetComponent<SwipeToDelete>().SwipeAllowed = false;
            }
        } else {
            p_bt.GetComponent<SwipeToDelete>().SwipeAllowed = false;
        }
    }

    private void OptionsClick(int p_index) {
        // Shows the options of the row at p_index. The BewePos with the row's PosId (the last one
        // if several match), the scroll view, its position and the row's comment image are handed
        // to PosOptions.
        m_list[p_index].Button.GetComponent<SwipeToDelete>().ReinitAll();
        foreach(BewePos l_pos in m_bestPos.Where(f => f.ID == m_list[p_index].PosId)) {
            PosOptions.GetComponent<PosOptions>().BewePosition = l_pos;
        }
        PosOptions.GetComponent<PosOptions>().ScrollView = ScrollView;
        PosOptions.GetComponent<PosOptions>().Scrollpos = ScrollView.verticalNormalizedPosition;
        PosOptions.GetComponent<PosOptions>().BeweKommentarImage = m_list[p_index].InfoTextImage;

        // Counting starts at three options. The comment entry for "ELIEF" depends on the row
        // having a comment, and for other types on m_mit_kommentar. The quantity-reset entry
        // appears only for "BEST" rows whose status contains "FAV" or "FBES". Example: "BEST" with
        // comments off and status "FAV:5" gives 2 options and about 366.7 px.
        int l_nb_option = 3;
        bool l_remarque = true, l_favorite_aus = true;
        if(m_bewe_id == "ELIEF") {
            if(Utils.IsnullOrEmpty(m_list[p_index].Kommentar) == false) {
                PosOptions.GetComponent<PosOptions>().setKommentarVisible(true);
            } else {
                PosOptions.GetComponent<PosOptions>().setKommentarVisible(false);
                l_nb_option--;
                l_remarque = false;
            }
        } else {
            if(m_mit_kommentar == false) {
                PosOptions.GetComponent<PosOptions>().setKommentarVisible(false);
                l_nb_option--;
                l_remarque = false;
            }
        }
        if(m_bewe_id == "BEST") {
            if(m_list[p_index].ContentPanel.GetComponent<ContentArtikelHolder>().getStatus().IndexOf("FAV") > -1) {
                PosOptions.GetComponent<PosOptions>().setFavoriteVisible(true, "Menge aus Favorite", p_index);
            } else if(m_list[p_index].ContentPanel.GetComponent<ContentArtikelHolder>().getStatus().IndexOf("FBES") > -1) {
                PosOptions.GetComponent<PosOptions>().setFavoriteVisible(true, "Menge aus Festbestellung", p_index);
            } else {
                PosOptions.GetComponent<PosOptions>().setFavoriteVisible(false, "", p_index);
                l_nb_option--;
                l_favorite_aus = false;
            }
        } else {
            PosOptions.GetComponent<PosOptions>().setFavoriteVisible(false, "", p_index);
            l_nb_option--;
            l_favorite_aus = false;
        }
        m_popup_size = ((m_popup_size_init / 3) * l_nb_option);

        // The popup is placed 50 px below the press. If less than its height remains below it,
        // pivot 0 makes it grow upwards, otherwise pivot 1 makes it grow downwards. Example: a
        // press at y = 300 gives 250, and 200 < 366.7 means upwards.
        float l_posy = m_mouseDownPosition.y - 50;
        if((l_posy - 50) < m_popup_size) {
            PosOptions.GetComponent<RectTransform>().DOPivotY(0, 0);
        } else {
            PosOptions.GetComponent<RectTransform>().DOPivotY(1, 0);
        }
        PosOptions.transform.position = new Vector3((Screen.safeArea.width / 2) - 50f, l_posy, m_mouseDownPosition.z);
        // The height is set to 0 before activation, so the tween that follows always grows from
        // nothing.
        PosOptions.GetComponent<RectTransform>().sizeDelta = new Vector2(PosOptions.GetComponent<RectTransform>().sizeDelta.x, 0);
        PosOptions.SetActive(true);
        PosOptionsOverlay.SetActive(true);
        PosOptions.GetComponent<RectTransform>().DOSizeDelta(new Vector2(PosOptions.GetComponent<RectTransform>().sizeDelta.x, m_popup_size), 0.3f);

        // Opening the options on an editable header marks it changed, so the next AutoSave writes
        // it even if nothing else changed.
        if(checkEingabeErlaubt(false, true) == true) {
            m_bestHasChanged = true;
        }
        // Button sprites follow the number of visible options. A single button is fully rounded.
        // With two, the first is rounded on top and whichever of buttons 2 and 3 is visible is
        // rounded at the bottom. With three, the middle one is square.
        if(l_nb_option == 1) {
            PosOptions.GetComponent<PosOptions>().setButtonImage(1, "RoundedSquareFull@256px");
        } else {
            PosOptions.GetComponent<PosOptions>().setButtonImage(1, "HalfRoundedOnTopSquareFull@256px");
        }
        if(l_nb_option == 2) {
            if(l_remarque == true) {
                PosOptions.GetComponent<PosOptions>().setButtonImage(2, "HalfRoundedSquareFull@256px");
            }
            if(l_favorite_aus == true) {
                PosOptions.GetComponent<PosOptions>().setButtonImage(3, "HalfRoundedSquareFull@256px");
            }
        } else if(l_nb_option == 3) {
            PosOptions.GetComponent<PosOptions>().setButtonImage(2, "SquareFull@256px");
            PosOptions.GetComponent<PosOptions>().setButtonImage(3, "HalfRoundedSquareFull@256px");
        }
    }

    public void setMengeAusFavFbes(int p_index) {
        // The base quantity is read from the row's status by removing "FAV:", "FBEST:" and every
        // "M". For example "MFAV:12" gives 12.
        decimal l_base = Utils.DecimalParse(m_list[p_index].ContentPanel.GetComponent<ContentArtikelHolder>().getStatus().Replace("FAV:", "").Replace("FBEST:", "").Replace("M", ""));
        decimal l_menge = 0, l_preis = 0, l_diff = 0;
        if(m_list[p_index].Art != null) {
            // Every position of that article gets the base quantity and the status without "M"
            // ("FAV:12"). The difference to the totals uses the last matching position: an old 8
            // at price 2 gives +4 and +8.
            foreach(BewePos l_pos in m_bestPos.Where(f => f.ArtID == m_list[p_index].Art.Id)) {
                l_menge = Utils.DecimalParse(l_pos.Menge);
                l_preis = l_pos.Preis;
                l_diff = l_base - l_menge;
                l_pos.Menge = l_base;
                l_pos.Status = m_list[p_index].ContentPanel.GetComponent<ContentArtikelHolder>().getStatus().Replace("M", "");
            }
        }
        m_bestKopf.Gesamtmenge = m_bestKopf.Gesamtmenge + l_diff;
        m_bestKopf.Gesamtwert = m_bestKopf.Gesamtwert + (l_diff * l_preis);
        m_bestHasChanged = true;
        showTotal();
        // The input and the shown quantity are set to the same base value, and the row's status
        // loses its change marker.
        m_list[p_index].ContentPanel.GetComponent<ContentArtikelHolder>().Input.Text = m_list[p_index].ContentPanel.GetComponent<ContentArtikelHolder>().getStatus().Replace("FAV:", "").Replace("FBEST:", "").Replace("M", "");
        m_list[p_index].ContentPanel.GetComponent<ContentArtikelHolder>().setMenge();
        m_list[p_index].ContentPanel.GetComponent<ContentArtikelHolder>().setStatus(m_list[p_index].ContentPanel.GetComponent<ContentArtikelHolder>().getStatus().Replace("M", ""));
        if(l_diff != 0) {
            WKorbButton.GetComponent<Animator>().Play("wkorb");
        }
    }

    private void deletePos(int p_index) {
        // "BEST" and "RET" really remove the position. The row is hidden but stays in m_list, so
        // the indexes of later rows do not change. The position goes to the undo slot, the totals
        // drop by its quantity and value, and the Del_Undo popup is queued again, replacing one
        // that is already showing.
        if(m_bewe_id != "ELIEF") {
            m_list[p_index].ContentPanel.SetActive(false);
            m_list[p_index].Button.GetComponent<SwipeToDelete>().ReinitAll();
            decimal l_menge = 0, l_preis = 0;
            foreach(var l_pos in m_bestPos.Where(f => f.ID == m_list[p_index].PosId)) {
                m_undo_pos = l_pos;
                l_menge = Utils.DecimalParse(l_pos.Menge);
                l_preis = l_pos.Preis;
                var l_list = m_bestPos.ToList();
                l_list.Remove(l_pos);
                sortList(l_list);
            }
            m_bestHasChanged = true;
            m_undo_index = p_index;
            m_bestKopf.Gesamtmenge = m_bestKopf.Gesamtmenge - l_menge;
            m_bestKopf.Gesamtwert = m_bestKopf.Gesamtwert - (l_menge * l_preis);
            showTotal();

            if(UIPopupManager.IsInQueue("Del_Undo")) {
                UIPopupManager.HideCurrentVisiblePopup(true);
                UIPopupManager.RemoveFromQueue("Del_Undo");
            }
            UIPopupManager.AddToQueue(UIPopupManager.GetPopup("Del_Undo"), true);
        } else {
            // "ELIEF" positions cannot be removed. Their quantity becomes 0 with status "MELIEF",
            // and the totals drop by the old quantity and value.
            m_list[p_index].Button.GetComponent<SwipeToDelete>().ReinitAll();
            decimal l_menge_orig = 0, l_preis = 0;
            foreach(var l_pos in m_bestPos.Where(f => f.ID == m_list[p_index].PosId)) {
                l_menge_orig = Utils.DecimalParse(l_pos.Menge);
                l_pos.Menge = 0;
                l_preis = l_pos.Preis;
                l_pos.Status = "MELIEF";
                m_list[p_index].ContentPanel.GetComponent<ContentArtikelHolder>().setStatus(l_pos.Status);
            }
            m_bestHasChanged = true;
            m_list[p_index].ContentPanel.GetComponent<ContentArtikelHolder>().setMenge();
            m_list[p_index].MengeField.text = "0";
            m_bestKopf.Gesamtmenge = m_bestKopf.Gesamtmenge - l_menge_orig;
            m_bestKopf.Gesamtwert = m_bestKopf.Gesamtwert - (l_menge_orig * l_preis);
            showTotal();
        }
    }

    private void OnEndDrag(int p_index) {
        // Completing a swipe deletes the row in the same way as its delete button.
        deletePos(p_index);
    }

    /// <summary>
    /// Builds one row. Every callback captures the current m_index, so a row's index equals its
    /// place in m_list. This holds only while rows are appended in order after ChildKiller.
    /// </summary>
    public void CreateContent(String p_pos_id, int p_art_id, String p_bez, decimal p_menge, decimal p_preis, String p_kommentar, String p_status, decimal p_menge2, decimal p_menge3) {
        ArtikelContent l_ac = new ArtikelContent();

        // The last matching article in AlleSortedArtikel is used. Without a match the row gets
        // delivery unit 1 and weight 0, and Art stays unset.
        foreach(var l_art in DALSALINConstant.AlleSortedArtikel.Where(x => x.Id == p_art_id)) {
            l_ac.Art = l_art;
        }

        GameObject l_go = Instantiate(ContentPrefab, ContentList, false);

        if(l_ac.Art != null) {
            l_go.GetComponent<ContentArtikelHolder>().SetData(p_pos_id, "BEWE_" + m_bewe_id, p_art_id, p_bez, p_menge, l_ac.Art.Versandeinheit, p_preis, p_kommentar, m_index, l_ac.Art.Verkaufsgewicht, p_status, p_menge2, p_menge3);
        } else {
            l_go.GetComponent<ContentArtikelHolder>().SetData(p_pos_id, "BEWE_" + m_bewe_id, p_art_id, p_bez, p_menge, 1, p_preis, p_kommentar, m_index, 0, p_status, p_menge2, p_menge3);
        }

        l_go.GetComponent<ContentArtikelHolder>().Button.AddEventListener3(m_index, l_go.GetComponent<ContentArtikelHolder>().ContentPanel, l_go.GetComponent<ContentArtikelHolder>().Input, ItemClicked);
        l_go.GetComponent<ContentArtikelHolder>().BestellButton.AddEventListener3(p_art_id, l_go.GetComponent<ContentArtikelHolder>(), l_go.GetComponent<ContentArtikelHolder>().Input, BestellClicked);
        l_go.GetComponent<ContentArtikelHolder>().InputPanel.SetActive(false);
        l_go.GetComponent<ContentArtikelHolder>().setScrollRect(ScrollView);
        l_go.GetComponent<ContentArtikelHolder>().InfoButton.AddEventListener(m_index, InfoClicked);
        l_go.GetComponent<ContentArtikelHolder>().PlusButton.AddEventListener3(m_index, true, l_go.GetComponent<ContentArtikelHolder>().Input, PlusMinusClicked);
        l_go.GetComponent<ContentArtikelHolder>().MinusButton.AddEventListener3(m_index, false, l_go.GetComponent<ContentArtikelHolder>().Input, PlusMinusClicked);
        l_go.GetComponent<ContentArtikelHolder>().Button.GetComponent<SwipeToDelete>().AddEventSwipeBeginListener(l_go.GetComponent<ContentArtikelHolder>().Button, l_go.GetComponent<ContentArtikelHolder>().ContentPanel, OnBeginDrag);
        l_go.GetComponent<ContentArtikelHolder>().Button.GetComponent<SwipeToDelete>().AddEventSwipeEndListener(m_index, OnEndDrag);
        l_go.GetComponent<ContentArtikelHolder>().Button.GetComponent<SwipeToDelete>().DeleteButton.AddEventListener(m_index, deletePos);
        l_go.GetComponent<ContentArtikelHolder>().Button.GetComponent<SwipeToDelete>().Button2.AddEventListener(m_index, OptionsClick);
        l_go.GetComponent<ContentArtikelHolder>().Menge.gameObject.SetActive(true);
        // "ELIEF" rows show two extra quantity columns. The description is shortened to leave room
        // for them.
        if(m_bewe_id == "ELIEF") {
            l_go.GetComponent<ContentArtikelHolder>().Bezeichnung.GetComponent<RectTransform>().offsetMax = new Vector2(-370f, l_go.GetComponent<ContentArtikelHolder>().Bezeichnung.GetComponent<RectTransform>().offsetMax.y);
            l_go.GetComponent<ContentArtikelHolder>().Menge2.gameObject.SetActive(true);
            l_go.GetComponent<ContentArtikelHolder>().Menge3.gameObject.SetActive(true);
        }

        l_ac.PosId = p_pos_id;
        l_ac.ContentPanel = l_go.GetComponent<ContentArtikelHolder>().ContentPanel;
        l_ac.InputPanel = l_go.GetComponent<ContentArtikelHolder>().InputPanel;
        l_ac.MengeField = l_go.GetComponent<ContentArtikelHolder>().Menge;
        if(m_bewe_id == "ELIEF") {
            l_ac.MengeField2 = l_go.GetComponent<ContentArtikelHolder>().Menge2;
        }
        l_ac.BezField = l_go.GetComponent<ContentArtikelHolder>().Bezeichnung;
        l_ac.Button = l_go.GetComponent<ContentArtikelHolder>().Button;
        l_ac.InfoTextImage = l_go.GetComponent<ContentArtikelHolder>().InfoTextImage;
        l_ac.ChangeImage = l_go.GetComponent<ContentArtikelHolder>().ChangeImage;
        l_ac.Kommentar = p_kommentar;
        m_list.Add(l_ac);
        m_index++;
    }

    public void changePos(int p_art_id, decimal p_menge, String p_status) {
        // Updates the shown quantity of the first row with this article. The change marker is
        // shown only for statuses starting with "MFBES" or "MFAV". The position objects are not
        // changed here, only the change flag.
        for(int i = 0; i < m_list.Count; i++) {
            if(m_list[i].Art != null && m_list[i].Art.Id == p_art_id) {
                m_list[i].MengeField.text = Utils.FormatNumber(p_menge);
                if(Utils.IsnullOrEmpty(p_status) == false && (p_status.StartsWith("MFBES") || p_status.StartsWith("MFAV"))) {
                    m_list[i].ChangeImage.gameObject.SetActive(true);
                } else {
                    m_list[i].ChangeImage.gameObject.SetActive(false);
                }
                m_bestHasChanged = true;
                break;
            }
        }
    }

    public void setTotal(decimal p_menge, decimal p_wert) {
        // Adds deltas to the totals. For "ELIEF", the first change of a header not yet marked
        // changed also increases AnzahlOffeneElief and adds the reminder; KzGeandert keeps this
        // from running twice.
        m_bestKopf.Gesamtmenge = m_bestKopf.Gesamtmenge + p_menge;
        m_bestKopf.Gesamtwert = m_bestKopf.Gesamtwert + p_wert;
        if(m_bewe_id == "ELIEF") {
            if(m_bestKopf.KzGeandert == false) {
                DALSALINConstant.AnzahlOffeneElief++;
                ScheduleNotifcation.AddEliefNotification();
            }
        }
        m_bestKopf.KzGeandert = true;
        showTotal();
        WKorbButton.GetComponent<Animator>().Play("wkorb");
    }

    private void PlusMinusClicked(int p_index, bool p_plus, AdvancedInputField p_input) {
        // An empty field starts from the quantity shown on the row.
        if(Utils.IsnullOrEmpty(p_input.Text) == true) {
            p_input.Text = m_list[p_index].MengeField.text;
        }

        decimal l_stepping = 1;
        if(m_list[p_index].Art != null) {
            l_stepping = m_list[p_index].Art.Versandeinheit;
        }
        // The step is the article's delivery unit only for "BEST" with delivery-unit input
        // enabled. Otherwise it is 1, and a delivery unit of 0 also falls back to 1.
        if(m_bewe_id == "RET" || m_bewe_id == "ELIEF" || DALSALINConstant.CurrentUser.KzInLiefereinheit == false) {
            l_stepping = 1;
        }
        if(l_stepping == 0) {
            l_stepping = 1;
        }

        decimal l_val = Utils.DecimalParse(p_input.Text);
        // The value is first rounded to the nearest multiple of the step, with an exact half
        // rounding down. With step 6: 8 (remainder 2 ≤ 3) becomes 6 and then 12 on plus; 10
        // (remainder 4) becomes 12 and then 6 on minus.
        if(DALSALINConstant.CurrentUser.KzInLiefereinheit == true && m_bewe_id == "BEST") {
            if((l_val % l_stepping) != 0) {
                if((l_val % l_stepping) <= (l_stepping / 2)) {
                    l_val = (((int)(l_val / l_stepping)) * l_stepping);
                } else {
                    l_val = (((int)(l_val / l_stepping) + 1) * l_stepping);
                }
            }
        }
        if(p_plus == true) {
            p_input.Text = Utils.FormatNumber(l_val + l_stepping);
        } else {
            p_input.Text = Utils.FormatNumber(l_val - l_stepping);
            // Minus never goes below 0. Only the input text changes; the quantity is committed
            // later by BestellClicked.
            if(Utils.DecimalParse(p_input.Text) < 0) {
                p_input.Text = "0";
            }
        }
    }

    private void InfoClicked(int p_itemIndex) {
        // Rows without a known article show a message and do not open the article view.
        if(m_list[p_itemIndex].Art != null) {
            ArtikelView.Instance.Show(m_list[p_itemIndex].Art.Id, ViewManager.Instance.BewegungView, ScrollView, ScrollView.verticalNormalizedPosition);
        } else {
            Utils.ShowMeldung("", "Die Artikel Informationen sind nicht vorhanden");
        }
    }

    private void BestellClicked(int p_art_id, ContentArtikelHolder p_holder, AdvancedInputField p_input) {
        // Commits the row's typed quantity. An empty field counts as "0", and 0 is always
        // accepted. Any other value needs a known article; for "BEST" the article must also be
        // deliverable on m_datum, not blocked, have no lead time and allow ordering. A rejected
        // value is set to "0" in the field but is not written.
        bool l_is_ok = true;
        if(Utils.IsnullOrEmpty(p_input.Text) == true) {
            p_input.Text = "0";
        }
        if(p_input.Text != "0") {
            bool l_bestell_erlaubt = false;
            foreach(Artikel l_art in DALSALINConstant.AlleSortedArtikel.Where(x => x.Id == p_art_id)) {
                l_bestell_erlaubt = true;
                if(m_bewe_id == "BEST") {
                    l_is_ok = l_art.IsTagLieferbar(m_datum);
                    if(l_is_ok == false) {
                        p_input.Text = "0";
                        Utils.ShowMeldung("", "Der Artikel " + p_art_id + " kann für der " + m_datum.ToShortDateString() + " nicht bestellt werden!");
                    }
                    if(l_is_ok == true && l_art.isArtikelGesperrt(m_datum, true) == true) {
                        p_input.Text = "0";
                        l_is_ok = false;
                    }
                    if(l_is_ok == true) {
                        if(l_art.Vorlauf > 0 || l_art.KzBestellung == false) {
                            p_input.Text = "0";
                            l_is_ok = false;
                            Utils.ShowMeldung("", "Der Artikel " + p_art_id + " ist nicht online bestellbar!");
                        }
                    }
                }
            }
            if(l_bestell_erlaubt == false) {
                p_input.Text = "0";
                l_is_ok = false;
                Utils.ShowMeldung("", "Artikel " + p_art_id + " nicht vorhanden!");
            }
            if(l_is_ok == true && DALSALINConstant.CurrentUser.KzInLiefereinheit == true && m_bewe_id == "BEST") {
                // With delivery-unit input, a "BEST" quantity must be a multiple of the unit: 12
                // passes with unit 6 and 10 does not. m_goInputField makes Update focus the field
                // again after the message.
                if(p_holder.getVersandeinheit() != 0 && Utils.DecimalParse(p_input.Text) % p_holder.getVersandeinheit() != 0) {
                    l_is_ok = false;
                    DALSALINConstant.CurrentMeldButton = 0;
                    m_goInputField = p_input;
                    Utils.ShowMeldung("Falsche Liefereinheit (LE)!", "Der Artikel darf nur in Einheiten von " + Utils.FormatNumber(p_holder.getVersandeinheit()) + " Stück bestellt werden.");

                }
            }
        }
        if(l_is_ok == true) {
            decimal l_menge, l_preis = 0, l_diff;
            l_menge = 0;
            m_bestHasChanged = true;
            // The position is found by the row's PosId, and its quantity and status are updated in
            // place.
            foreach(var l_pos in m_bestPos.Where(f => f.ID == p_holder.getPosId())) {
                l_menge = Utils.DecimalParse(l_pos.Menge);
                l_preis = l_pos.Preis;

                if(p_input.Text != null && p_input.Text != "") {
                    l_pos.Menge = Utils.DecimalParse(p_input.Text);
                } else {
                    l_pos.Menge = 0;
                }
                l_diff = Utils.DecimalParse(p_input.Text) - l_menge;
                if(l_diff != 0) {
                    // A changed quantity marks the status. "FBES…" and "FAV…" get an "M" in front;
                    // an "M…" status no longer starts with those, so it is not marked twice. A
                    // null status becomes "MELIEF" or "M", and other statuses stay as they are.
                    if(p_holder.getStatus() != null) {
                        if(p_holder.getStatus().StartsWith("FBES") || p_holder.getStatus().StartsWith("FAV")) {
                            p_holder.setStatus("M" + p_holder.getStatus());
                        }
                    } else {
                        if(m_bewe_id == "ELIEF") {
                            p_holder.setStatus("MELIEF");
                        } else {
                            p_holder.setStatus("M");
                        }
                    }
                }
                l_pos.Status = p_holder.getStatus();
            }
            // Totals move by the difference. Old 4, new 10 at 1.20 gives +6 pieces and +7.20. If
            // no position matches, quantity and price stay 0, so the whole amount is added to the
            // quantity total and nothing to the value.
            l_diff = Utils.DecimalParse(p_input.Text) - l_menge;
            m_bestKopf.Gesamtmenge = m_bestKopf.Gesamtmenge + l_diff;
            m_bestKopf.Gesamtwert = m_bestKopf.Gesamtwert + (l_diff * l_preis);
            m_bestKopf.KzGeandert = true;
            showTotal();
            p_holder.GetComponent<ContentArtikelHolder>().Button.GetComponent<SwipeToDelete>().Panel.GetComponent<Image>().color = DALSALINConstant.PrimaryColor;
            p_holder.GetComponent<ContentArtikelHolder>().setTextColor(DALSALINConstant.PrimaryTextColor);
            p_holder.setMenge();
            // After a commit the row collapses at once, without a tween, and its input panel is
            // hidden.
            p_holder.GetComponent<ContentArtikelHolder>().ContentPanel.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, m_close_height);
            p_holder.GetComponent<ContentArtikelHolder>().InputPanel.gameObject.SetActive(false);
            if(l_diff != 0) {
                WKorbButton.GetComponent<Animator>().Play("wkorb");
            }
        }

    }

    public void AutoSave() {
        // Clears the popup queue and writes header and positions only when positions exist and
        // something changed. The flag is reset even when nothing was written.
        UIPopupManager.ClearQueue();
        if(m_bestPos != null && m_bestHasChanged == true) {
            DbManager.Instance.SaveBewegung(m_bestKopf, m_bestPos.ToList());
        }
        m_bestHasChanged = false;
    }

    public void HeaderOptionsClick() {
        // Closes the position options at once and toggles the header options. Closing shrinks them
        // over 0.3 s and clears the visible flag only when the tween completes.
        PosOptions.SetActive(false);
        PosOptionsOverlay.SetActive(false);
        float l_ypos;
        if(m_kopfOptions_visible == true) {
            KopfOptions.GetComponent<RectTransform>().DOSizeDelta(new Vector2(KopfOptions.GetComponent<RectTransform>().sizeDelta.x, 0), 0.3f).OnComplete(() => { m_kopfOptions_visible = false; KopfOptions.SetActive(false); KopfOptionsOverlay.SetActive(false); }).SetEase(Ease.InBack);

        } else {
            m_kopfOptions_visible = true;
            l_ypos = m_mouseDownPosition.y - 50;
            // Opening places the popup 50 px below the press, sizes it for the current type and
            // user, and lets the delete entry follow checkEingabeErlaubt.
            changeKopfSizeOptions();
            KopfOptions.transform.position = new Vector3((Screen.safeArea.width / 2) - 80f, l_ypos, m_mouseDownPosition.z);
            KopfOptions.GetComponent<RectTransform>().sizeDelta = new Vector2(KopfOptions.GetComponent<RectTransform>().sizeDelta.x, 0);
            KopfOptions.SetActive(true);
            KopfOptionsOverlay.SetActive(true);
            KopfOptions.GetComponent<KopfOptions>().CanDelete = checkEingabeErlaubt(false, true);
            KopfOptions.GetComponent<RectTransform>().DOSizeDelta(new Vector2(KopfOptions.GetComponent<RectTransform>().sizeDelta.x, m_popup_kopf_size), 0.3f);
        }

    }

    public void PreviousClick() {

        // Saving comes before the date change, so pending edits go to the day they were made on.
        // Then the limit date and the info line are updated and the previous day's data is
        // requested.
        AutoSave();
        disableOptions();
        m_datum = m_datum.AddDays(-1);
        m_bestellLimit = DALSALINConstant.CurrentKunde.getBestellLimitDatum(m_datum);
        Datum.text = Utils.getTagBez(m_datum.DayOfWeek) + " " + m_datum.ToShortDateString();
        displayInfo();
        DbManager.Instance.getBewegung(m_bewe_id, DALSALINConstant.CurrentUser.ConnectKompTyp, DALSALINConstant.CurrentUser.ConnectKompId, Utils.ToDEShortDateSting(m_datum));
    }

    public void NextClick() {
        // Same as PreviousClick, one day forward.
        AutoSave();
        disableOptions();
        m_datum = m_datum.AddDays(1);
        m_bestellLimit = DALSALINConstant.CurrentKunde.getBestellLimitDatum(m_datum);
        Datum.text = Utils.getTagBez(m_datum.DayOfWeek) + " " + m_datum.ToShortDateString();
        displayInfo();
        DbManager.Instance.getBewegung(m_bewe_id, DALSALINConstant.CurrentUser.ConnectKompTyp, DALSALINConstant.CurrentUser.ConnectKompId, Utils.ToDEShortDateSting(m_datum));
    }

    public void OnDateClick() {
        // Saves before the date picker opens. The chosen date comes back through OnAfterDateClick.
        AutoSave();
        disableOptions();
        DatePickerController.Instance.showPopup(m_datum.ToShortDateString(), m_bewe_id);
    }

    public void OnAfterDateClick() {
        // The picker is shared. While In_Lieferuebersicht is set, the date goes to
        // LieferuebersichtView. Otherwise data is reloaded only when a date was picked and it
        // differs from m_datum.
        if(DALSALINConstant.In_Lieferuebersicht == false) {
            if(DatePickerController.Instance.getSelectedDate().HasValue && Utils.DateTimeParse(DatePickerController.Instance.getSelectedDate()) != m_datum) {
                m_datum = Utils.DateTimeParse(DatePickerController.Instance.getSelectedDate());
                m_bestellLimit = DALSALINConstant.CurrentKunde.getBestellLimitDatum(m_datum);
                displayInfo();
                Datum.text = Utils.getTagBez(m_datum.DayOfWeek) + " " + m_datum.ToShortDateString();
                DbManager.Instance.getBewegung(m_bewe_id, DALSALINConstant.CurrentUser.ConnectKompTyp, DALSALINConstant.CurrentUser.ConnectKompId, Utils.ToDEShortDateSting(m_datum));
            }
        } else {
            LieferuebersichtView.Instance.SetDate(Utils.DateTimeParse(DatePickerController.Instance.getSelectedDate()));

        }
    }

    public void OnMainClick() {
        // Leaving the view saves, requests the open headers from AnzahlTagRet days ago up to 30
        // days ahead, closes the quick input if it is open (openQuickInPut toggles) and shows the
        // main menu.
        DALSALINConstant.In_Elief = false;
        AutoSave();
        disableOptions();
        DbManager.Instance.getAllBewegungKopfStatus0("", DALSALINConstant.CurrentUser.ConnectKompTyp, DALSALINConstant.CurrentUser.ConnectKompId, Utils.ToDEShortDateSting(DateTime.Today.AddDays(-DALSALINConstant.CurrentKunde.AnzahlTagRet)), Utils.ToDEShortDateSting(DateTime.Today.AddDays(30)), true);
        if(m_isQuickInputVisible) {
            openQuickInPut();
        }
        ViewManager.Instance.BewegungView.Hide();
        ViewManager.Instance.HauptMenuView.Show();
    }

    public void doCloseAllButCurrent(int p_itemIndex) {
        // Collapses every open real row except p_itemIndex; -1 closes all of them. Dummy rows are
        // skipped through m_index_dummy.
        for(int i = 0; i < m_list.Count; i++) {
            if(i != p_itemIndex) {
                if(i < m_index_dummy) {
                    if((int)m_list[i].ContentPanel.GetComponent<RectTransform>().rect.height != (int)m_close_height) {
                        // If the typed and shown quantities differ on a row with a known article,
                        // the user is asked whether to keep it. Only the last such row is
                        // remembered, because each question overwrites m_askMengeIndex.
                        if(Utils.DecimalParse(m_list[i].MengeField.text) != Utils.DecimalParse(m_list[i].ContentPanel.GetComponent<ContentArtikelHolder>().Input.Text)) {
                            if(m_list[i].Art != null) {
                                m_askMengeIndex = i;
                                Utils.AskMeldung("Menge übernehmen", "Sie haben die Menge von Artikel " + m_list[i].Art.Id + " auf Menge " + m_list[i].ContentPanel.GetComponent<ContentArtikelHolder>().Input.Text + " geändert. Wollen Sie die Menge übernehmen?", "Ja", "Nein");
                            }
                        }
                        m_list[i].Button.GetComponent<SwipeToDelete>().Panel.GetComponent<Image>().color = DALSALINConstant.PrimaryColor;
                        m_list[i].ContentPanel.GetComponent<ContentArtikelHolder>().setTextColor(DALSALINConstant.PrimaryTextColor);
                        m_list[i].ContentPanel.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, m_close_height);
                    }
                }
            }
        }
    }

    public void OnWarenKorbClick() {
        // Saves and closes open panels before the basket opens. Open rows are collapsed, with the
        // quantity question, only while the header is InBearbeitung.
        AutoSave();
        disableOptions();
        if(m_isQuickInputVisible) {
            openQuickInPut();
        }
        if(m_bestKopf != null && m_bestKopf.Status == (int)DALSALINConstant.BeweStatus.InBearbeitung) {
            doCloseAllButCurrent(-1);
        }

        WarenkorbView.Instance.show(this);
    }

    public void showBest() {
        // Switches from the main menu to this screen without loading any data.
        ViewManager.Instance.HauptMenuView.Hide();
        ViewManager.Instance.BewegungView.Show();
    }

    public void kopieFbes(List<FFMengePos> p_list) {
        // Builds a new header from a favourite or fixed-order list. Each entry with a known
        // article becomes a position with the ID "type-kompId-kompTyp-date-artId". An empty list
        // only shows a message.
        if(p_list.Count > 0) {
            DALSALINConstant.FBesKopie = false;
            decimal l_menge = 0, l_preis, l_wert = 0;
            string l_status = "";

            List<BewePos> l_list = new List<BewePos>();

            for(int l_i = 0; l_i < p_list.Count; l_i++) {
                l_preis = 0;
                bool l_bestell_ok = true, l_bestell_erlaubt = false;
                foreach(Artikel l_art in DALSALINConstant.AlleSortedArtikel.Where(x => x.Id == p_list[l_i].ArtID)) {
                    l_bestell_erlaubt = true;
                    l_preis = l_art.Preis;
                    // The quantity is kept only if the article is deliverable that day, not
                    // blocked, allows ordering and has no lead time. Otherwise the position gets 0
                    // and the status "NO_CHANGE".
                    l_bestell_ok = l_art.IsTagLieferbar(m_datum);
                    if(l_bestell_ok == true && l_art.isArtikelGesperrt(m_datum, false) == true) {
                        l_bestell_ok = false;
                    }
                    if(l_bestell_ok == true) {
                        l_bestell_ok = l_art.KzBestellung;
                    }
                    if(l_bestell_ok == true && l_art.Vorlauf > 0) {
                        l_bestell_ok = false;
                    }
                }
                if(l_bestell_erlaubt == true) {
                    BewePos l_bp = new BewePos();
                    l_bp.ID = m_bewe_id + "-" + DALSALINConstant.CurrentUser.ConnectKompId + "-" + DALSALINConstant.CurrentUser.ConnectKompTyp + "-" + Utils.ToDEShortDateSting(m_datum) + "-" + p_list[l_i].ArtID;
                    l_bp.BeweID = m_bewe_id;
                    l_bp.KompID = DALSALINConstant.CurrentUser.ConnectKompId;
                    l_bp.KompTyp = DALSALINConstant.CurrentUser.ConnectKompTyp;
                    l_bp.Datum = Utils.ToDEShortDateSting(m_datum);
                    l_bp.ArtID = p_list[l_i].ArtID;
                    l_bp.ArtBez = p_list[l_i].ArtBez;
                    if(l_bestell_ok == true) {
                        l_bp.Menge = p_list[l_i].Menge;
                    } else {
                        l_bp.Menge = 0;
                    }
                    l_bp.Menge2 = 0;
                    l_bp.Preis = l_preis;
                    l_bp.Kommentar = "";
                    l_status = p_list[l_i].BeweId;
                    if(l_bestell_ok == true) {
                        // The status stores the source and the quantity, for example "FAV:10".
                        // setMengeAusFavFbes later reads the quantity back from it.
                        l_bp.Status = p_list[l_i].BeweId + ":" + Utils.StringParse(l_bp.Menge);
                    } else {
                        l_bp.Status = "NO_CHANGE";
                    }

                    // Totals are summed from the kept quantities. An entry of 10 at price 2 and a
                    // blocked entry give 10 pieces and 20.00.
                    l_menge += Utils.DecimalParse(l_bp.Menge);
                    l_wert += Utils.DecimalParse(l_bp.Menge) * l_bp.Preis;
                    l_list.Add(l_bp);
                }
            }
            sortList(l_list);

            // The new header starts InBearbeitung with the copied totals. It replaces any header
            // loaded before.
            m_bestKopf = new BeweKopf();
            m_bestKopf.ID = m_bewe_id + "-" + DALSALINConstant.CurrentUser.ConnectKompId + "-" + DALSALINConstant.CurrentUser.ConnectKompTyp + "-" + Utils.ToDEShortDateSting(m_datum);
            m_bestKopf.BeweId = m_bewe_id;
            m_bestKopf.KompID = DALSALINConstant.CurrentUser.ConnectKompId;
            m_bestKopf.KompTyp = DALSALINConstant.CurrentUser.ConnectKompTyp;
            m_bestKopf.Datum = Utils.ToDEShortDateSting(m_datum);
            m_bestKopf.Status = (int)DALSALINConstant.BeweStatus.InBearbeitung;
            m_bestKopf.Gesamtmenge = l_menge;
            m_bestKopf.Gesamtwert = l_wert;
            m_bestKopf.Benu_LA = DALSALINConstant.CurrentUser.Id;
            m_bestKopf.LA_Datum = DateTime.Now;
            m_bestKopf.KzImportLock = false;
            ScheduleNotifcation.AddBestNotification(m_datum);
            UIPopupManager.ClearQueue();

            // The message follows the BeweId of the last entry with a known article.
            if(l_status == "FBEST") {
                Utils.ShowQuickInfo("Festbestellung wurde übernommen");
            } else {
                Utils.ShowQuickInfo("Favoritenliste wurde übernommen");
            }
            // The copy is saved immediately, then the rows are rebuilt from it.
            m_bestHasChanged = true;
            AutoSave();
            Refresh();
        } else {
            UIPopupManager.ClearQueue();
            Utils.ShowMeldung("Keine Festbestellung", "Es ist keine Festbestellung vorhanden.\nBitte setzen Sie sich mit ihrem Lieferanten in Verbindung.");
        }
    }

    private bool beforeAddPos(String p_sender) {
        // Returns true when the caller may go on to add a position. A "BEST" header with no
        // positions first offers a favourite list (when favourites are enabled and the user has
        // one) or loads the fixed order for the weekday. In both cases the caller stops, and the
        // answer or the loaded list continues the flow.
        bool l_retValue = true;
        disableOptions();
        if(checkEingabeErlaubt(true, true) == true) {
            if(m_bewe_id == "BEST" && (m_bestPos == null || m_bestPos.Count() == 0)) {
                if(DALSALINConstant.CurrentUser.KzFavorite == true) {
                    if(DALSALINConstant.CurrentUser.HatFavorite == true) {
                        l_retValue = false;
                        DALSALINConstant.CurrentMeldButton = 0;
                        m_askFavoriteSender = p_sender;
                        m_askFavoriteKopie = true;
                        Utils.AskMeldung("Favoritenliste", "Wollen Sie eine Favoritenliste übernehmen?", "Ja", "Nein");

                    }
                } else {
                    if(DALSALINConstant.CurrentUser.HatFbes(m_datum) == true) {
                        DALSALINConstant.FBesKopie = true;
                        l_retValue = false;
                        // DayOfWeek counts Sunday as 0, so it is changed to 7 to number Monday to
                        // Sunday as 1 to 7. A Sunday requests "FBEST-<kompId>-<kompTyp>-7".
                        int l_tag = (int)m_datum.DayOfWeek;
                        if(l_tag == 0) {
                            l_tag = 7;
                        }
                        DbManager.Instance.getAllFFPos("FBEST-" + DALSALINConstant.CurrentUser.ConnectKompId + "-" + DALSALINConstant.CurrentUser.ConnectKompTyp + "-" + l_tag);
                    }
                }
            }
        } else {
            l_retValue = false;
        }
        return l_retValue;
    }

    private void displayInfo() {
        // Sets the info text and moves the scroll view down to make room for it. With the quick
        // input open the list top moves to -575 and the quick input is placed at -375.
        LabBest.gameObject.SetActive(false);
        LabELief.gameObject.SetActive(false);
        LabKorr.gameObject.SetActive(false);
        // Branch order matters. The 1900-01-01 value is also earlier than today, so its check must
        // come before the "limit passed" branch.
        if(m_bestellLimit == DateTime.Today && m_bewe_id == "BEST") {
            Info.gameObject.SetActive(true);
            // The "hh\\:mm" format prints the TimeSpan as hours:minutes, for example "14:30".
            Info.text = "Bestellung ist heute bis " + DALSALINConstant.CurrentKunde.getMaxBestellUhrzeit(m_datum).ToString("hh\\:mm") + " Uhr möglich.";
            if(m_isQuickInputVisible) {
                ScrollView.GetComponent<RectTransform>().offsetMax = new Vector3(ScrollView.GetComponent<RectTransform>().offsetMax.x, -575, 0);
                m_quickInput.GetComponent<RectTransform>().anchoredPosition = new Vector3(ScrollView.GetComponent<RectTransform>().anchoredPosition.x, -375, 0);
            } else {
                ScrollView.GetComponent<RectTransform>().offsetMax = new Vector3(ScrollView.GetComponent<RectTransform>().offsetMax.x, -375, 0);
            }
        } else if(m_bestellLimit > DateTime.Today && m_bewe_id == "BEST") {
            Debug.Log("ici");
            Info.gameObject.SetActive(true);
            Info.text = "Bestellung ist bis " + Utils.getTagKurzBez(m_bestellLimit.DayOfWeek) + " " + m_bestellLimit.ToShortDateString() + " " + DALSALINConstant.CurrentKunde.getMaxBestellUhrzeit(m_datum).ToString("hh\\:mm") + " Uhr möglich.";
            if(m_isQuickInputVisible) {
                ScrollView.GetComponent<RectTransform>().offsetMax = new Vector3(ScrollView.GetComponent<RectTransform>().offsetMax.x, -575, 0);
                m_quickInput.GetComponent<RectTransform>().anchoredPosition = new Vector3(ScrollView.GetComponent<RectTransform>().anchoredPosition.x, -375, 0);
            } else {
                ScrollView.GetComponent<RectTransform>().offsetMax = new Vector3(ScrollView.GetComponent<RectTransform>().offsetMax.x, -375, 0);
            }
        } else if(m_bestellLimit == new DateTime(1900, 1, 1) && m_bewe_id == "BEST") {
            Info.gameObject.SetActive(true);
            Info.text = "Bestellung ist für " + m_datum.ToShortDateString() + " nicht möglich.";
            if(m_isQuickInputVisible) {
                ScrollView.GetComponent<RectTransform>().offsetMax = new Vector3(ScrollView.GetComponent<RectTransform>().offsetMax.x, -575, 0);
                m_quickInput.GetComponent<RectTransform>().anchoredPosition = new Vector3(ScrollView.GetComponent<RectTransform>().anchoredPosition.x, -375, 0);
            } else {
                ScrollView.GetComponent<RectTransform>().offsetMax = new Vector3(ScrollView.GetComponent<RectTransform>().offsetMax.x, -375, 0);
            }
        } else if(m_bestellLimit < DateTime.Today && m_bewe_id == "BEST") {
            Info.gameObject.SetActive(true);
            Info.text = "Der Bestellfrist ist abgelaufen.";
            if(m_isQuickInputVisible) {
                ScrollView.GetComponent<RectTransform>().offsetMax = new Vector3(ScrollView.GetComponent<RectTransform>().offsetMax.x, -575, 0);
                m_quickInput.GetComponent<RectTransform>().anchoredPosition = new Vector3(ScrollView.GetComponent<RectTransform>().anchoredPosition.x, -375, 0);
            } else {
                ScrollView.GetComponent<RectTransform>().offsetMax = new Vector3(ScrollView.GetComponent<RectTransform>().offsetMax.x, -375, 0);
            }
        } else if(m_bewe_id == "ELIEF") {
            Info.gameObject.SetActive(false);
            LabBest.gameObject.SetActive(true);
            LabELief.gameObject.SetActive(true);
            LabKorr.gameObject.SetActive(true);
            if(m_isQuickInputVisible) {
                ScrollView.GetComponent<RectTransform>().offsetMax = new Vector3(ScrollView.GetComponent<RectTransform>().offsetMax.x, -575, 0);
                m_quickInput.GetComponent<RectTransform>().anchoredPosition = new Vector3(ScrollView.GetComponent<RectTransform>().anchoredPosition.x, -325, 0);
                PanelDatum.GetComponent<RectTransform>().DOSizeDelta(new Vector2(PanelDatum.GetComponent<RectTransform>().sizeDelta.x, 390), 0);
            } else {
                PanelDatum.GetComponent<RectTransform>().DOSizeDelta(new Vector2(PanelDatum.GetComponent<RectTransform>().sizeDelta.x, 185), 0);
                ScrollView.GetComponent<RectTransform>().offsetMax = new Vector3(ScrollView.GetComponent<RectTransform>().offsetMax.x, -375, 0);
            }

        } else {
            Info.gameObject.SetActive(false);
            if(m_isQuickInputVisible) {
                ScrollView.GetComponent<RectTransform>().offsetMax = new Vector3(ScrollView.GetComponent<RectTransform>().offsetMax.x, -525, 0);
                m_quickInput.GetComponent<RectTransform>().anchoredPosition = new Vector3(ScrollView.GetComponent<RectTransform>().anchoredPosition.x, -325, 0);
            } else {
                ScrollView.GetComponent<RectTransform>().offsetMax = new Vector3(ScrollView.GetComponent<RectTransform>().offsetMax.x, -325, 0);
            }
            // The info text is empty only in this branch. openQuickInPut uses that to choose its
            // layout.
            Info.text = "";
        }
    }

    public void QuickAddPosClick() {
        // While the quick input is open, this button only closes it. Opening needs beforeAddPos to
        // allow adding.
        if(m_isQuickInputVisible) {
            openQuickInPut();
        } else {
            if(beforeAddPos("QUICK") == true) {
                openQuickInPut();
            }
        }
    }

    private void openQuickInPut() {
        // Toggles the quick input. It first collapses at once, then either opens, positioned from
        // the info text and the type and growing to 200 px over 0.3 s, or restores the list
        // offsets and shrinks.
        m_quickInput.GetComponent<RectTransform>().DOSizeDelta(new Vector2(m_quickInput.GetComponent<RectTransform>().sizeDelta.x, 0), 0);
        m_isQuickInputVisible = !m_isQuickInputVisible;
        if(m_isQuickInputVisible) {
            m_quickInput.SetActive(m_isQuickInputVisible);
            if(Info.text == "") {
                if(m_bewe_id == "ELIEF") {
                    ScrollView.GetComponent<RectTransform>().offsetMax = new Vector3(ScrollView.GetComponent<RectTransform>().offsetMax.x, -575, 0);
                    m_quickInput.GetComponent<RectTransform>().anchoredPosition = new Vector3(ScrollView.GetComponent<RectTransform>().anchoredPosition.x, -325, 0);
                    PanelDatum.GetComponent<RectTransform>().DOSizeDelta(new Vector2(PanelDatum.GetComponent<RectTransform>().sizeDelta.x, 390), 0);
                } else {
                    ScrollView.GetComponent<RectTransform>().offsetMax = new Vector3(ScrollView.GetComponent<RectTransform>().offsetMax.x, -525, 0);
                    m_quickInput.GetComponent<RectTransform>().anchoredPosition = new Vector3(ScrollView.GetComponent<RectTransform>().anchoredPosition.x, -325, 0);
                }

            } else {
                m_quickInput.GetComponent<RectTransform>().anchoredPosition = new Vector3(ScrollView.GetComponent<RectTransform>().anchoredPosition.x, -375, 0);
                ScrollView.GetComponent<RectTransform>().offsetMax = new Vector3(ScrollView.GetComponent<RectTransform>().offsetMax.x, -575, 0);
            }
            m_quickInput.GetComponent<RectTransform>().DOSizeDelta(new Vector2(m_quickInput.GetComponent<RectTransform>().sizeDelta.x, 200), 0.3f);
        } else {
            if(m_bewe_id == "ELIEF") {
                PanelDatum.GetComponent<RectTransform>().DOSizeDelta(new Vector2(PanelDatum.GetComponent<RectTransform>().sizeDelta.x, 185), 0);
                ScrollView.GetComponent<RectTransform>().offsetMax = new Vector3(ScrollView.GetComponent<RectTransform>().offsetMax.x, -375, 0);
            } else if(Info.text == "") {
                ScrollView.GetComponent<RectTransform>().offsetMax = new Vector3(ScrollView.GetComponent<RectTransform>().offsetMax.x, -320, 0);
            } else {
                ScrollView.GetComponent<RectTransform>().offsetMax = new Vector3(ScrollView.GetComponent<RectTransform>().offsetMax.x, -375, 0);
            }
            m_quickInput.GetComponent<RectTransform>().DOSizeDelta(new Vector2(m_quickInput.GetComponent<RectTransform>().sizeDelta.x, 0), 0.3f);
            // Deactivation happens right away, so the 0.3 s shrink tween is not seen.
            m_quickInput.SetActive(m_isQuickInputVisible);

        }
    }

    public void AddPosClick() {
        // Opens article search only when beforeAddPos does not take over with a favourite or
        // fixed-order copy.
        if(beforeAddPos("POS") == true) {
            openArtikelSuchen();
        }
    }

    //
    // Getter - Setter
    //
    public string BeweID {
        get {
            return m_bewe_id;
        }

        // Changes only the stored type. Titles, options and data stay as they are until openBewe
        // runs.
        set {
            if(m_bewe_id == value)
                return;
            m_bewe_id = value;
        }
    }

    public IOrderedEnumerable<BewePos> BestPosition {
        get {
            return m_bestPos;
        }

        // Stores the positions as given, without sorting or rebuilding rows. Refresh must follow
        // for the screen to show them.
        set {
            if(m_bestPos == value)
                return;
            m_bestPos = value;
        }
    }
}
