/*
 * Builds a scrolling list of article rows from DALSALINConstant.AlleSortedArtikel, filters them by
 * search text, the current movement kind and the filter popup's entries, and lets the user edit a
 * quantity per row. The showView overloads bind the list to a BewegungView, a FavoritePosView or
 * neither (info mode), and that choice sets m_bewe_id, which decides which rows are visible,
 * whether rows open for editing and what UbernahmeClick saves. createArtikelContent must run
 * before any show, refresh or reorder call, because they all index m_list. Update polls static
 * DALSALINConstant flags that other code changes (undo, message answers, selected row) and handles
 * keyboard shortcuts. Eight placeholder rows follow the real rows, so every loop stops at
 * m_index_dummy.
 */
using AdvancedInputFieldPlugin;
using DG.Tweening;
using Doozy.Engine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ArtikelSuchen : MonoBehaviour
{
    /// <summary>
    /// Parent of all row objects; ChildKiller and reinit destroy every child under it.
    /// </summary>
    public Transform ContentList;
    public GameObject ContentPrefab;
    /// <summary>
    /// Placeholder prefab: createArtikelContent appends eight of these after the real rows. Their
    /// entries carry no article and no listeners.
    /// </summary>
    public GameObject ContentPrefabDummy;

    public AdvancedInputField SearchField;
    public ScrollRect ScrollView;

    public GameObject FilterBild;
    public TMP_Text FilterAnzahlText;
    public TMP_Text Title;

    public TMP_Text LabFilterNoArt;

    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so it is null whenever no instance is alive.
    /// </summary>
    public static ArtikelSuchen Instance;

    /// <summary>
    /// Counts every created row, placeholders included; after createArtikelContent it equals
    /// article count plus 8.
    /// </summary>
    private int m_index;
    /// <summary>
    /// Index of the first placeholder row, which equals the number of real articles. Only entries
    /// below it have an Art and listeners.
    /// </summary>
    private int m_index_dummy;

    /// <summary>
    /// Entry i belongs to the row whose listeners were bound with index i at creation. reorder
    /// swaps the Art in place, so these indexes stay valid after resorting.
    /// </summary>
    private List<ArtikelContent> m_list;

    /// <summary>
    /// The 130 is only a default; Awake replaces it with the prefab's own height.
    /// </summary>
    private float m_close_height = 130f;
    private float m_open_height;
    /// <summary>
    /// Extra height added when a row opens for editing. Example: a 130 px prefab opens to 130 + 215
    /// = 345 px.
    /// </summary>
    private float m_input_height = 215f;

    /// <summary>
    /// Kind of the bound target, for example "BEST", "FAV" or "RET". Empty means info mode, where
    /// rows open ArtikelView instead of the editor and swiping is disabled.
    /// </summary>
    private string m_bewe_id = "";
    private string m_favorite_id = "";
    private string m_searchText = "";

    private BewegungView m_bewegung;
    private FavoritePosView m_favorite;

    /// <summary>
    /// Looked up lazily in FilterClick; closeFilter expects it to be set already.
    /// </summary>
    private UIPopup m_filterPopup;
    private List<ArtikelFilterContent> m_filter_list;

    /// <summary>
    /// Row index and previous quantity saved by deletePos; -1 means nothing can be undone.
    /// </summary>
    private int m_undo_index = -1;
    private decimal m_undo_menge;

    /// <summary>
    /// Pixel tolerance per axis between mouse down and click, used by isMouseOK to tell a tap from
    /// a scroll drag.
    /// </summary>
    private int m_mouse_toleranz = 5;
    private Vector3 m_mouseDownPosition;

    /// <summary>
    /// Input field that gets focus again after the user closes the delivery-unit warning from
    /// BestellClicked.
    /// </summary>
    private AdvancedInputField m_goInputField;
    /// <summary>
    /// Row whose changed quantity waits for the yes/no answer asked in doCloseAllButCurrent; -1
    /// when none is pending.
    /// </summary>
    private int m_askMengeIndex = -1;

    private void Awake()
    {
        Instance = this;

        // Uses the prefab's real height, so the closed height matches the layout and the height
        // comparisons elsewhere hold.
        m_close_height = ContentPrefab.GetComponent<RectTransform>().rect.height;
        m_open_height = m_close_height + m_input_height;

        m_searchText = "";
    }

    private void OnDestroy()
    {
        Instance = null;
    }

    void Update()
    {
        // The press position is stored on every mouse-down, so isMouseOK can compare it with the
        // position at click time.
        if (Input.GetMouseButtonDown(0))
        {
            m_mouseDownPosition = Input.mousePosition;
        }
        // Runs only while a delete is remembered. It consumes the flag and the index, so one undo
        // restores the old quantity once.
        if (DALSALINConstant.DoBestPosDelUndo && m_undo_index != -1)
        {
            DALSALINConstant.DoBestPosDelUndo = false;

            m_list[m_undo_index].ContentPanel.GetComponent<ContentArtikelHolder>().setMenge(Utils.StringParse(m_undo_menge));
            m_undo_index = -1;
        }

        // Any nonzero answer to the delivery-unit warning puts focus back into the offending
        // input. This block clears CurrentMeldButton before the next one runs, so a pending
        // quantity question is only answered when no input field is waiting.
        if (m_goInputField != null && DALSALINConstant.CurrentMeldButton != 0)
        {
            m_goInputField.ManualSelect(BeginEditReason.PROGRAMMATIC_SELECT);
            m_goInputField = null;
            DALSALINConstant.CurrentMeldButton = 0;
        }
        // The index is cleared before BestellClicked runs. That call can set CurrentMeldButton to
        // 0 and raise a new warning without the question being asked again.
        if (DALSALINConstant.CurrentMeldButton != 0 && m_askMengeIndex != -1)
        {
            int index = m_askMengeIndex;
            m_askMengeIndex = -1;

            // An answer of 1 commits the edited quantity to the row. Any other nonzero answer
            // drops the edit, and the row stays closed with its old value.
            if (DALSALINConstant.CurrentMeldButton == 1)
            {
                BestellClicked(m_list[index].Art.Id, m_list[index].ContentPanel.GetComponent<ContentArtikelHolder>());
            }
            DALSALINConstant.CurrentMeldButton = 0;
        }

        // Keyboard shortcuts are ignored while any popup is open, so they never act behind a
        // dialog.
        if (!UIPopup.AnyPopupVisible)
        {
            // Escape commits through UbernahmeClick, the same path as the take-over button.
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                if (ViewManager.Instance.ArtikelSuchenView.IsVisible)
                {
                    UbernahmeClick();
                }
            }
            else if (Input.GetKeyDown(KeyCode.KeypadEnter) || Input.GetKeyDown(KeyCode.Return))
            {
                // Enter commits the row marked in CurrentArtPanelIndex, then clears the mark so a
                // second Enter does nothing until a row is marked again.
                if (DALSALINConstant.CurrentArtPanelIndex != -1)
                {
                    if (ViewManager.Instance.ArtikelSuchenView.IsVisible)
                    {
                        BestellClicked(m_list[DALSALINConstant.CurrentArtPanelIndex].Art.Id, m_list[DALSALINConstant.CurrentArtPanelIndex].ContentPanel.GetComponent<ContentArtikelHolder>());
                        DALSALINConstant.CurrentArtPanelIndex = -1;
                    }
                }
            }
            else if (Input.GetKeyDown(KeyCode.UpArrow))
            {
                // Up and Down step the marked row's quantity by one unit, using the same rules as
                // its plus and minus buttons.
                if (ViewManager.Instance.ArtikelSuchenView.IsVisible && DALSALINConstant.CurrentArtPanelIndex != -1)
                {
                    PlusMinusClicked(DALSALINConstant.CurrentArtPanelIndex, true, m_list[DALSALINConstant.CurrentArtPanelIndex].ContentPanel.GetComponent<ContentArtikelHolder>().getInputField());
                }
            }
            else if (Input.GetKeyDown(KeyCode.DownArrow))
            {
                if (ViewManager.Instance.ArtikelSuchenView.IsVisible && DALSALINConstant.CurrentArtPanelIndex != -1)
                {
                    PlusMinusClicked(DALSALINConstant.CurrentArtPanelIndex, false, m_list[DALSALINConstant.CurrentArtPanelIndex].ContentPanel.GetComponent<ContentArtikelHolder>().getInputField());
                }
            }

            ViewManager.doMouseWheel(ViewManager.Instance.ArtikelSuchenView, ScrollView, 0.01f);
        }
    }

    /// <summary>
    /// Re-sorts by name or by Id, ascending or descending, and rewrites the existing rows in place
    /// instead of rebuilding them. Row i keeps its listeners for index i and gets the i-th article
    /// of the new order. An unknown key leaves artList null and changes nothing, not even
    /// CurrentTmpArtSort.
    /// </summary>
    public void reorder(string p_artSort)
    {
        IOrderedEnumerable<Artikel> artList = null;

        if (p_artSort == "BEZ_ASC")
        {
            artList = DALSALINConstant.AlleSortedArtikel.OrderBy(x => x.Bezeichnung);
        }
        else if (p_artSort == "ID_ASC")
        {
            artList = DALSALINConstant.AlleSortedArtikel.OrderBy(x => x.Id);
        }
        else if (p_artSort == "BEZ_DESC")
        {
            artList = DALSALINConstant.AlleSortedArtikel.OrderByDescending(x => x.Bezeichnung);
        }
        else if (p_artSort == "ID_DESC")
        {
            artList = DALSALINConstant.AlleSortedArtikel.OrderByDescending(x => x.Id);
        }

        if (artList != null)
        {
            // Records which order the rows now show; the show methods compare it with
            // CurrentArtSort so they resort only when the two differ.
            DALSALINConstant.CurrentTmpArtSort = p_artSort;
            int i = 0;
            foreach (var item in artList)
            {
                // Fills only the first article-count entries, so it relies on m_list having been
                // built from the same AlleSortedArtikel. The placeholders after them are not
                // touched.
                m_list[i].ContentPanel.GetComponent<ContentArtikelHolder>().SetData(item.Id.ToString(), "ART", item.Id, item.Bezeichnung, 0, item.Versandeinheit, item.Preis, "", i, item.Verkaufsgewicht, "", 0, 0);
                m_list[i].Art = item;
                i++;
            }
        }
    }

    /// <summary>
    /// Collapses every open real row except p_itemIndex and resets its colors. Rows already at
    /// closed height and the placeholders are skipped.
    /// </summary>
    public void doCloseAllButCurrent(int p_itemIndex)
    {
        for (int i = 0; i < m_list.Count; i++)
        {
            if (i != p_itemIndex && i < m_index_dummy)
            {
                // Heights are compared as ints, so small float differences left by the open tween
                // still count as the same height.
                if ((int)m_list[i].ContentPanel.GetComponent<RectTransform>().rect.height != (int)m_close_height)
                {
                    // The committed quantity (MengeField) is compared with the unsaved input text.
                    // If they differ, the user is asked whether to keep the edit, and Update
                    // commits the row if the answer is 1.
                    if (Utils.DecimalParse(m_list[i].MengeField.text) != Utils.DecimalParse(m_list[i].ContentPanel.GetComponent<ContentArtikelHolder>().Input.Text))
                    {
                        m_askMengeIndex = i;
                        Utils.AskMeldung("Menge übernehmen", string.Format("Sie haben die Menge von Artikel {0} auf Menge {1} geändert. Wollen Sie die Menge übernehmen?",
                            m_list[i].Art.Id,
                            m_list[i].ContentPanel.GetComponent<ContentArtikelHolder>().Input.Text),
                            "Ja",
                            "Nein");
                    }

                    m_list[i].Button.GetComponent<SwipeToDelete>().Panel.GetComponent<Image>().color = DALSALINConstant.PrimaryColor;
                    m_list[i].ContentPanel.GetComponent<ContentArtikelHolder>().setTextColor(DALSALINConstant.PrimaryTextColor);

                    m_list[i].ContentPanel.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, m_close_height);
                }
            }
        }
    }

    /// <summary>
    /// Unity's Destroy takes effect at the end of the frame, so the children still exist for the
    /// rest of the current frame.
    /// </summary>
    public void ChildKiller()
    {
        foreach (Transform child in ContentList)
        {
            Destroy(child.gameObject);
        }
    }

    /// <summary>
    /// Rebuilds the whole list, filters included. The coroutine yields only once, at the end, so
    /// all rows are created in its first step. If AlleSortedArtikel is null, the list stays empty
    /// and m_index_dummy stays 0.
    /// </summary>
    public IEnumerator createArtikelContent()
    {
        Debug.Log("CreateArtContent");
        ChildKiller();
        m_list = new List<ArtikelContent>();
        m_filter_list = new List<ArtikelFilterContent>();

        m_index = 0;
        m_index_dummy = 0;

        if (DALSALINConstant.AlleSortedArtikel != null)
        {
            foreach (Artikel item in DALSALINConstant.AlleSortedArtikel)
            {
                var go = Instantiate(ContentPrefab, ContentList);

                go.GetComponent<ContentArtikelHolder>()
                    .SetData(item.Id.ToString(),
                    "ART",
                    item.Id,
                    item.Bezeichnung,
                    0,
                    item.Versandeinheit,
                    item.Preis,
                    "",
                    m_index,
                    item.Verkaufsgewicht,
                    "",
                    0,
                    0);

                // Each listener captures the current m_index, which is also this row's position in
                // m_list, so callbacks can index m_list directly.
                go.GetComponent<ContentArtikelHolder>().Button.AddEventListener3(m_index, go.GetComponent<ContentArtikelHolder>().ContentPanel, go.GetComponent<ContentArtikelHolder>().Input, ItemClicked);
                go.GetComponent<ContentArtikelHolder>().BestellButton.AddEventListener2(item.Id, go.GetComponent<ContentArtikelHolder>(), BestellClicked);
                go.GetComponent<ContentArtikelHolder>().InputPanel.SetActive(false);
                go.GetComponent<ContentArtikelHolder>().setScrollRect(ScrollView);
                go.GetComponent<ContentArtikelHolder>().InfoButton.AddEventListener(m_index, InfoClicked);
                go.GetComponent<ContentArtikelHolder>().PlusButton.AddEventListener3(m_index, true, go.GetComponent<ContentArtikelHolder>().Input, PlusMinusClicked);
                go.GetComponent<ContentArtikelHolder>().MinusButton.AddEventListener3(m_index, false, go.GetComponent<ContentArtikelHolder>().Input, PlusMinusClicked);
                go.GetComponent<ContentArtikelHolder>().Button.GetComponent<SwipeToDelete>().AddEventSwipeBeginListener(go.GetComponent<ContentArtikelHolder>().Button, go.GetComponent<ContentArtikelHolder>().ContentPanel, OnBeginDrag);
                go.GetComponent<ContentArtikelHolder>().Button.GetComponent<SwipeToDelete>().AddEventSwipeEndListener(m_index, OnEndDrag);
                go.GetComponent<ContentArtikelHolder>().Button.GetComponent<SwipeToDelete>().DeleteButton.AddEventListener(m_index, deletePos);
                // DisplayButton2 is turned off for every real row.
                go.GetComponent<ContentArtikelHolder>().Button.GetComponent<SwipeToDelete>().DisplayButton2 = false;

                ArtikelContent ac = new ArtikelContent();
                ac.Art = item;
                ac.ContentPanel = go.GetComponent<ContentArtikelHolder>().ContentPanel;
                ac.InputPanel = go.GetComponent<ContentArtikelHolder>().InputPanel;
                ac.MengeField = go.GetComponent<ContentArtikelHolder>().Menge;
                ac.BezField = go.GetComponent<ContentArtikelHolder>().Bezeichnung;
                ac.Button = go.GetComponent<ContentArtikelHolder>().Button;

                m_list.Add(ac);
                m_index++;
            }

            // Marks where the real rows end, before the placeholders are added.
            m_index_dummy = m_index;

            // Eight placeholder rows go at the end. They get no SetData and no listeners, and the
            // entries made for them have no Art.
            for (int i = 0; i < 8; i++)
            {
                var go = Instantiate(ContentPrefabDummy, ContentList);

                ArtikelContent ac = new ArtikelContent();
                ac.ContentPanel = go.GetComponent<ContentArtikelHolder>().ContentPanel;
                ac.InputPanel = go.GetComponent<ContentArtikelHolder>().InputPanel;
                ac.MengeField = go.GetComponent<ContentArtikelHolder>().Menge;
                ac.BezField = go.GetComponent<ContentArtikelHolder>().Bezeichnung;
                ac.Button = go.GetComponent<ContentArtikelHolder>().Button;

                m_list.Add(ac);
                m_index++;
            }
        }
        yield return null;
    }

    /// <summary>
    /// Handles a swipe delete. The row's swipe state is reset, the old quantity is kept for undo,
    /// and quantity and comment are cleared. Example: quantity "12" gives m_undo_menge 12, a blank
    /// row and the undo popup, and the undo flag in Update puts "12" back.
    /// </summary>
    private void deletePos(int p_index)
    {
        m_list[p_index].Button.GetComponent<SwipeToDelete>().ReinitAll();
        m_undo_index = p_index;
        m_undo_menge = Utils.DecimalParse(m_list[p_index].MengeField.text);

        m_list[p_index].ContentPanel.GetComponent<ContentArtikelHolder>().setMenge("");
        m_list[p_index].Kommentar = "";

        // A row that was already empty or zero gets no undo popup. The saved index stays set
        // anyway.
        if (m_undo_menge != 0)
        {
            // A queued "Del_Undo" popup is hidden and removed before the new one is queued, so
            // only one undo offer is pending and it refers to the latest delete.
            if (UIPopupManager.IsInQueue("Del_Undo"))
            {
                UIPopupManager.HideCurrentVisiblePopup(false);

                UIPopupManager.RemoveFromQueue("Del_Undo", true);
            }
            UIPopupManager.AddToQueue(UIPopupManager.GetPopup("Del_Undo"), true);
        }
    }

    /// <summary>
    /// Allows a swipe only while a target is bound (m_bewe_id not empty) and the row is at exactly
    /// the closed height. Open rows and info mode cannot be swiped.
    /// </summary>
    private void OnBeginDrag(Button p_bt, GameObject p_contentPanel)
    {
        if (m_bewe_id != "")
        {
            if (p_contentPanel.GetComponent<RectTransform>().rect.height == m_close_height)
            {
                p_bt.GetComponent<SwipeToDelete>().SwipeAllowed = true;
            }
            else
            {
                p_bt.GetComponent<SwipeToDelete>().SwipeAllowed = false;
            }
        }
        else
        {
            p_bt.GetComponent<SwipeToDelete>().SwipeAllowed = false;
        }
    }

    /// <summary>
    /// Drops all entries and destroys the rows. m_index_dummy and the filter list stay as they are;
    /// m_list is empty until createArtikelContent runs again.
    /// </summary>
    public void reinit()
    {
        m_list = new List<ArtikelContent>();
        m_index = 0;
        foreach (Transform child in ContentList)
        {
            Destroy(child.gameObject);
        }
    }

    /// <summary>
    /// A finished swipe clears the quantity in the same way as the delete button.
    /// </summary>
    private void OnEndDrag(int p_index)
    {
        deletePos(p_index);
    }

    /// <summary>
    /// Resets both the visible field and the stored text, then refilters. The show methods call
    /// this after setting the mode, so the mode rules apply at once.
    /// </summary>
    public void clearSearch()
    {
        SearchField.Text = "";
        m_searchText = "";
        refresh();
    }

    /// <summary>
    /// Reading or replacing the filter list does not refilter; closeFilter and the show methods
    /// trigger refresh themselves.
    /// </summary>
    public List<ArtikelFilterContent> ArtikelFilter
    {
        get
        {
            return m_filter_list;
        }
        set
        {
            m_filter_list = value;
        }
    }

    /// <summary>
    /// Stores the text and refilters right away. Matching is a case-insensitive substring test on
    /// IDBez.
    /// </summary>
    public void searchArtikel(string p_text)
    {
        m_searchText = p_text;
        refresh();
    }

    /// <summary>
    /// Decides visibility for each real row in three stages: search text, the rules for the
    /// movement kind, then the filter entries. A row hidden at any stage skips the rest through
    /// continue and is not counted. Placeholder rows are never touched.
    /// </summary>
    private void refresh()
    {
        bool allergie = false;
        bool kategorie = false;
        bool zuordnung = false;
        bool lieftag = false;
        bool allergieFound = false;
        bool katFound = false;
        bool zuordFound = false;
        bool liefTagFound = false;

        bool zuordFirstTime = true;

        int artikel_gefunden = 0;

        for (int i = 0; i < m_list.Count; i++)
        {
            if (i < m_index_dummy)
            {
                if (!Utils.IsnullOrEmpty(m_searchText) &&
                    !m_list[i].Art.IDBez.ToLower().Contains(m_searchText.ToLower()))
                {
                    m_list[i].ContentPanel.SetActive(false);
                }
                else
                {
                    // Orders ("BEST") hide articles that cannot be delivered on the movement's
                    // date, are blocked on that date, have a nonzero Vorlauf or lack KzBestellung.
                    if (m_bewe_id == "BEST")
                    {
                        if (!m_list[i].Art.IsTagLieferbar(m_bewegung.getDatum()))
                        {
                            m_list[i].ContentPanel.SetActive(false);
                            continue;
                        }
                        if (m_list[i].Art.isArtikelGesperrt(m_bewegung.getDatum(), false))
                        {
                            m_list[i].ContentPanel.SetActive(false);
                            continue;
                        }
                        if (m_list[i].Art.Vorlauf != 0)
                        {
                            m_list[i].ContentPanel.SetActive(false);
                            continue;
                        }
                        if (!m_list[i].Art.KzBestellung)
                        {
                            m_list[i].ContentPanel.SetActive(false);
                            continue;
                        }
                    }

                    // Favorites hide articles with a nonzero Vorlauf or without KzBestellung. No
                    // date checks apply because no movement is bound in this mode.
                    if (m_bewe_id == "FAV")
                    {
                        if (m_list[i].Art.Vorlauf != 0)
                        {
                            m_list[i].ContentPanel.SetActive(false);
                            continue;
                        }
                        if (!m_list[i].Art.KzBestellung)
                        {
                            m_list[i].ContentPanel.SetActive(false);
                            continue;
                        }
                    }

                    // Returns ("RET") hide articles blocked on the movement date or without
                    // KzRetour.
                    if (m_bewe_id == "RET")
                    {
                        if (m_list[i].Art.isArtikelGesperrt(m_bewegung.getDatum(), false))
                        {
                            m_list[i].ContentPanel.SetActive(false);
                            continue;
                        }
                        if (!m_list[i].Art.KzRetour)
                        {
                            m_list[i].ContentPanel.SetActive(false);
                            continue;
                        }
                    }

                    // The filter flags are reset for each row, so one article's matches never
                    // carry over to the next.
                    allergie = false;
                    kategorie = false;
                    zuordnung = false;
                    allergieFound = false;
                    katFound = false;
                    zuordFound = false;
                    lieftag = false;
                    liefTagFound = false;

                    zuordFirstTime = true;

                    if (m_filter_list != null && m_filter_list.Count > 0)
                    {
                        for (int j = 0; j < m_filter_list.Count; j++)
                        {
                            // Category entries (Function 1) combine with OR: the row passes if its
                            // GrpID equals the value of any category entry.
                            if (m_filter_list[j].Function == 1)
                            {
                                kategorie = true;

                                if (m_filter_list[j].Value == Utils.StringParse(m_list[i].Art.GrpID))
                                {
                                    katFound = true;
                                }
                            }
                            else if (m_filter_list[j].Function == 2)
                            {
                                // Allergen entries (Function 2) exclude. A match on AlgKzId, or
                                // any allergen whose AllgId is "-1", hides the row further below.
                                // Allergens with AlgKzId 0 are skipped.
                                allergie = true;

                                if (m_list[i].Art.ListAllergie != null && m_list[i].Art.ListAllergie.Count > 0)
                                {

                                    foreach (var item in m_list[i].Art.ListAllergie)
                                    {
                                        if (Utils.IntParse(item.AlgKzId) != 0)
                                        {
                                            if (m_filter_list[j].Value == Utils.StringParse(item.AlgKzId) ||
                                                Utils.StringParse(item.AllgId) == "-1")
                                            {
                                                allergieFound = true;
                                                break;
                                            }
                                        }
                                    }
                                }
                            }
                            else if (m_filter_list[j].Function == 4)
                            {
                                lieftag = true;
                                liefTagFound = false;

                                // The value is a day code such as "t3": removing "t" gives 3,
                                // which checks KzLiefTag4. Days 0 to 6 map to KzLiefTag1 to
                                // KzLiefTag7.
                                int day = Utils.IntParse(m_filter_list[j].Value.Replace("t", ""));

                                switch (day)
                                {
                                    case 0:
                                        if (m_list[i].Art.KzLiefTag1)
                                        {
                                            liefTagFound = true;
                                        }
                                        break;
                                    case 1:
                                        if (m_list[i].Art.KzLiefTag2)
                                        {
                                            liefTagFound = true;
                                        }
                                        break;
                                    case 2:
                                        if (m_list[i].Art.KzLiefTag3)
                                        {
                                            liefTagFound = true;
                                        }
                                        break;
                                    case 3:
                                        if (m_list[i].Art.KzLiefTag4)
                                        {
                                            liefTagFound = true;
                                        }
                                        break;
                                    case 4:
                                        if (m_list[i].Art.KzLiefTag5)
                                        {
                                            liefTagFound = true;
                                        }
                                        break;
                                    case 5:
                                        if (m_list[i].Art.KzLiefTag6)
                                        {
                                            liefTagFound = true;
                                        }
                                        break;
                                    case 6:
                                        if (m_list[i].Art.KzLiefTag7)
                                        {
                                            liefTagFound = true;
                                        }
                                        break;
                                }

                                // A matching day goes on to the next entry. The first unmatched
                                // day leaves the whole entry loop, so every selected day must
                                // match. Entries after it are not evaluated, which is harmless
                                // because the row is hidden anyway.
                                if (liefTagFound)
                                {
                                    continue;
                                }
                                else
                                {
                                    break;
                                }
                            }
                            else if (m_filter_list[j].Function == 3)
                            {
                                // Assignment entries (Function 3) combine with AND. The first one
                                // is always checked, and later ones are checked only while
                                // zuordFound is still true. Example: entries SA 5 and BIO with an
                                // article that has attribute 5 but no KzBio: the first sets
                                // zuordFound, the second finds nothing and clears it, and the row
                                // is hidden.
                                zuordnung = true;

                                if (zuordFirstTime || zuordFound)
                                {
                                    zuordFirstTime = false;
                                    bool hasValueFound = false;

                                    // Detail picks the source: SA, ZD and VEGE search the
                                    // article's lists for an Id equal to the value, while BIO and
                                    // ALKOHOL only test the article's flag.
                                    if (m_filter_list[j].Detail == "SA")
                                    {
                                        if (m_list[i].Art.ListSonstigeAttribute != null && m_list[i].Art.ListSonstigeAttribute.Count > 0)
                                        {
                                            foreach (var item in m_list[i].Art.ListSonstigeAttribute)
                                            {
                                                if (Utils.IntParse(item.Id) != 0 &&
                                                    m_filter_list[j].Value == Utils.StringParse(item.Id))
                                                {
                                                    zuordFound = true;
                                                    hasValueFound = true;
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                    else if (m_filter_list[j].Detail == "ZD")
                                    {
                                        if (m_list[i].Art.ListZuordnung != null && m_list[i].Art.ListZuordnung.Count > 0)
                                        {
                                            foreach (var item in m_list[i].Art.ListZuordnung)
                                            {
                                                if (!Utils.IsnullOrEmpty(item.Id) &&
                                                    m_filter_list[j].Value == Utils.StringParse(item.Id))
                                                {
                                                    zuordFound = true;
                                                    hasValueFound = true;
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                    else if (m_filter_list[j].Detail == "VEGE")
                                    {
                                        if (m_list[i].Art.ListVege != null && m_list[i].Art.ListVege.Count > 0)
                                        {
                                            foreach (var item in m_list[i].Art.ListVege)
                                            {
                                                if (!Utils.IsnullOrEmpty(item.Id) &&
                                                    m_filter_list[j].Value == Utils.StringParse(item.Id))
                                                {
                                                    zuordFound = true;
                                                    hasValueFound = true;
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                    else if (m_filter_list[j].Detail == "BIO")
                                    {
                                        if (m_list[i].Art.KzBio)
                                        {
                                            zuordFound = true;
                                            hasValueFound = true;
                                        }
                                    }
                                    else if (m_filter_list[j].Detail == "ALKOHOL")
                                    {
                                        if (m_list[i].Art.KzAlkohol)
                                        {
                                            zuordFound = true;
                                            hasValueFound = true;
                                        }
                                    }
                                    if (!hasValueFound)
                                    {
                                        zuordFound = false;
                                    }
                                }
                            }
                        }
                        // The badge shows how many filter entries are set, not how many articles
                        // match. It is updated only for rows that get past the earlier checks.
                        FilterBild.SetActive(true);
                        FilterAnzahlText.text = Utils.StringParse(m_filter_list.Count);
                    }
                    else
                    {
                        FilterBild.SetActive(false);
                    }

                    if (kategorie && !katFound)
                    {
                        m_list[i].ContentPanel.SetActive(false);
                        continue;
                    }
                    if (allergie && allergieFound)
                    {
                        m_list[i].ContentPanel.SetActive(false);
                        continue;
                    }
                    if (zuordnung && !zuordFound)
                    {
                        m_list[i].ContentPanel.SetActive(false);
                        continue;
                    }
                    if (lieftag && !liefTagFound)
                    {
                        m_list[i].ContentPanel.SetActive(false);
                        continue;
                    }

                    artikel_gefunden++;

                    m_list[i].ContentPanel.SetActive(true);
                }
            }
        }

        // The "no articles" label appears only when no real row passes every stage.
        if (artikel_gefunden > 0)
        {
            LabFilterNoArt.gameObject.SetActive(false);
        }
        else
        {
            LabFilterNoArt.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Binds the list to a movement. It resorts if needed, optionally clears filters, and sets
    /// m_bewe_id before clearSearch so refresh uses this movement's rules. Every real row is then
    /// closed, its colors reset and its quantity, comment and status blanked, before being filled
    /// from the movement's positions.
    /// </summary>
    public void showView(BewegungView p_bewegung, bool p_clearFilter)
    {
        Title.text = "Artikel suchen";

        if (DALSALINConstant.CurrentTmpArtSort != DALSALINConstant.CurrentArtSort)
        {
            reorder(DALSALINConstant.CurrentArtSort);
        }

        if (p_clearFilter)
        {
            m_filter_list = new List<ArtikelFilterContent>();
        }

        m_bewegung = p_bewegung;
        m_bewe_id = p_bewegung.BeweID;

        clearSearch();

        for (int i = 0; i < m_list.Count; i++)
        {
            if (i < m_index_dummy)
            {
                m_list[i].MengeField.gameObject.SetActive(true);
                m_list[i].Button.GetComponent<SwipeToDelete>().SwipeAllowed = true;

                // The 150 px right inset on the name leaves room for the visible quantity field;
                // info mode uses 15 because that field is hidden there.
                m_list[i].BezField.GetComponent<RectTransform>().offsetMax = new Vector2(-150f, m_list[i].BezField.GetComponent<RectTransform>().offsetMax.y);

                m_list[i].ContentPanel.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, m_close_height);
                m_list[i].Button.GetComponent<SwipeToDelete>().Panel.GetComponent<Image>().color = DALSALINConstant.PrimaryColor;
                m_list[i].ContentPanel.GetComponent<ContentArtikelHolder>().setTextColor(DALSALINConstant.PrimaryTextColor);
                m_list[i].MengeField.text = "";
                m_list[i].Kommentar = "";
                m_list[i].ContentPanel.GetComponent<ContentArtikelHolder>().setStatus("");

                if (m_bewegung.BestPosition != null)
                {
                    // Fills quantity, comment and status from positions with this article's Id. If
                    // several positions share the article, the last one wins.
                    foreach (var item in m_bewegung.BestPosition.Where(f => f.ArtID == m_list[i].Art.Id))
                    {
                        m_list[i].MengeField.text = Utils.FormatNumber(item.Menge);
                        m_list[i].Kommentar = item.Kommentar;
                        m_list[i].ContentPanel.GetComponent<ContentArtikelHolder>().setStatus(item.Status);
                    }
                }
            }
        }

        ScrollView.verticalNormalizedPosition = 1;

        ViewManager.Instance.HauptMenuView.Hide();
        ViewManager.Instance.BewegungView.Hide();
        ViewManager.Instance.ArtikelSuchenView.Show();
    }

    /// <summary>
    /// Binds the list to a favorite list in "FAV" mode. The structure matches the movement
    /// overload, but only quantity and status are reset and refilled here; comments and row colors
    /// are left as they were.
    /// </summary>
    public void showView(FavoritePosView p_favorite, string p_favorite_id, bool p_clearFilter)
    {
        Title.text = "Artikel suchen";

        if (DALSALINConstant.CurrentTmpArtSort != DALSALINConstant.CurrentArtSort)
        {
            reorder(DALSALINConstant.CurrentArtSort);
        }

        if (p_clearFilter)
        {
            m_filter_list = new List<ArtikelFilterContent>();
        }

        m_favorite_id = p_favorite_id;

        m_favorite = p_favorite;
        m_bewe_id = "FAV";

        clearSearch();

        for (int i = 0; i < m_list.Count; i++)
        {
            if (i < m_index_dummy)
            {
                m_list[i].MengeField.gameObject.SetActive(true);
                m_list[i].Button.GetComponent<SwipeToDelete>().SwipeAllowed = true;

                m_list[i].BezField.GetComponent<RectTransform>().offsetMax = new Vector2(-150f, m_list[i].BezField.GetComponent<RectTransform>().offsetMax.y);
                m_list[i].ContentPanel.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, m_close_height);

                m_list[i].MengeField.text = "";
                m_list[i].ContentPanel.GetComponent<ContentArtikelHolder>().setStatus("");

                if (m_favorite.Position != null)
                {
                    foreach (var item in m_favorite.Position.Where(f => f.ArtID == m_list[i].Art.Id))
                    {
                        m_list[i].MengeField.text = Utils.FormatNumber(item.Menge);
                    }
                }
            }
        }

        ScrollView.verticalNormalizedPosition = 1;

        ViewManager.Instance.FavoritePosView.Hide();
        ViewManager.Instance.ArtikelSuchenView.Show();
    }

    /// <summary>
    /// Info mode: filters are always cleared, no target is bound, swiping is disabled and the
    /// quantity field is hidden, so a tap opens ArtikelView. Any exception is caught and ignored,
    /// and the view may then stay unshown.
    /// </summary>
    public void showView()
    {
        try
        {
            Title.text = "Artikelinformation";

            if (DALSALINConstant.CurrentTmpArtSort != DALSALINConstant.CurrentArtSort)
            {
                reorder(DALSALINConstant.CurrentArtSort);
            }

            m_filter_list = new List<ArtikelFilterContent>();

            m_bewegung = null;
            m_bewe_id = "";

            clearSearch();

            for (int i = 0; i < m_list.Count; i++)
            {
                if (i < m_index_dummy)
                {
                    m_list[i].Button.GetComponent<SwipeToDelete>().SwipeAllowed = false;

                    m_list[i].BezField.GetComponent<RectTransform>().offsetMax = new Vector2(-15f, m_list[i].BezField.GetComponent<RectTransform>().offsetMax.y);
                    m_list[i].MengeField.gameObject.SetActive(false);
                    m_list[i].MengeField.text = "";
                    m_list[i].ContentPanel.GetComponent<ContentArtikelHolder>().setStatus("");

                    m_list[i].ContentPanel.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, m_close_height);
                }
            }

            ScrollView.verticalNormalizedPosition = 1;

            ViewManager.Instance.HauptMenuView.Hide();
            ViewManager.Instance.ArtikelSuchenView.Show();
        }
        catch (Exception)
        {

        }
    }

    public void TestAllGetArtikel()
    {
        // Asks DbManager to load all articles.
        DbManager.Instance.GetAllArtikel();
    }

    /// <summary>
    /// Steps the input by one unit. An empty input starts from the committed quantity. The step is
    /// Versandeinheit only when the user works in delivery units and the kind is not RET or ELIEF;
    /// otherwise, or when Versandeinheit is 0, it is 1.
    /// </summary>
    private void PlusMinusClicked(int p_index, bool p_plus, AdvancedInputField p_input)
    {
        if (Utils.IsnullOrEmpty(p_input.Text))
        {
            p_input.Text = m_list[p_index].MengeField.text;
        }

        decimal step = m_list[p_index].Art.Versandeinheit;

        if (m_bewe_id == "RET" || m_bewe_id == "ELIEF")
        {
            step = 1;
        }

        if (DALSALINConstant.CurrentUser.KzInLiefereinheit == false)
        {
            step = 1;
        }

        if (step == 0)
        {
            step = 1;
        }

        decimal menge = Utils.DecimalParse(p_input.Text);

        // For orders in delivery units, the value is first rounded to the nearest multiple of the
        // step, and an exact half rounds down. Example: step 6: 10 has remainder 4 > 3, so it
        // becomes 12 and plus gives 18; 9 has remainder 3 <= 3, so it becomes 6 and minus gives 0.
        if (DALSALINConstant.CurrentUser.KzInLiefereinheit)
        {
            if (m_bewe_id == "BEST")
            {
                if (menge % step != 0)
                {
                    if (menge % step <= step / 2)
                    {
                        menge = (int)(menge / step) * step;
                    }
                    else
                    {
                        menge = ((int)(menge / step) + 1) * step;
                    }
                }
            }
        }

        if (p_plus)
        {
            p_input.Text = Utils.FormatNumber(menge + step);
        }
        else
        {
            p_input.Text = Utils.FormatNumber(menge - step);
            // Minus never goes below zero; a negative result is replaced with "0".
            if (Utils.DecimalParse(p_input.Text) < 0)
            {
                p_input.Text = "0";
            }
        }
    }

    /// <summary>
    /// Commits a row's input as its quantity and closes the row. For orders and favorites in
    /// delivery units, an input that is not a multiple of Versandeinheit raises a warning instead,
    /// and nothing is committed. Example: unit 6 and input "10" give remainder 4 and the warning;
    /// "12" commits.
    /// </summary>
    private void BestellClicked(int p_art_id, ContentArtikelHolder p_holder)
    {
        bool doSetMenge = true;

        if (DALSALINConstant.CurrentUser.KzInLiefereinheit)
        {
            if (m_bewe_id == "BEST" ||
                m_bewe_id == "FAV")
            {
                if (p_holder.getVersandeinheit() != 0 &&
                    Utils.DecimalParse(p_holder.GetComponent<ContentArtikelHolder>().Input.Text) % p_holder.getVersandeinheit() != 0)
                {
                    // The answer is cleared first, so Update refocuses the field only after the
                    // user actually closes this warning.
                    DALSALINConstant.CurrentMeldButton = 0;

                    m_goInputField = p_holder.GetComponent<ContentArtikelHolder>().Input;
                    Utils.ShowMeldung("Falsche Liefereinheit (LE)!",
                        string.Format("Der Artikel darf nur in Einheiten von {0} Stück bestellt werden.", Utils.FormatNumber(p_holder.getVersandeinheit())),
                        true);
                    doSetMenge = false;
                }
            }
        }

        if (doSetMenge)
        {
            // When getDiff is nonzero the status is marked with an "M" prefix. Statuses starting
            // with FBES or FAV get the prefix, a null status becomes "M", and any other status
            // stays as it is.
            if (p_holder.getDiff() != 0)
            {
                if (p_holder.getStatus() != null)
                {
                    if (p_holder.getStatus().StartsWith("FBES") ||
                        p_holder.getStatus().StartsWith("FAV"))
                    {
                        p_holder.setStatus("M" + p_holder.getStatus());
                    }
                }
                else
                {
                    p_holder.setStatus("M");
                }
            }

            p_holder.setMenge();

            p_holder.GetComponent<ContentArtikelHolder>().Button.GetComponent<SwipeToDelete>().Panel.GetComponent<Image>().color = DALSALINConstant.PrimaryColor;
            p_holder.GetComponent<ContentArtikelHolder>().setTextColor(DALSALINConstant.PrimaryTextColor);
            p_holder.GetComponent<ContentArtikelHolder>().ContentPanel.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, m_close_height);
            p_holder.GetComponent<ContentArtikelHolder>().InputPanel.SetActive(false);
        }
    }

    /// <summary>
    /// The popup is looked up only once; if it cannot be found, nothing happens. The filter view is
    /// filled from the current list before showing, so it opens with the current selection.
    /// </summary>
    public void FilterClick()
    {
        if (m_filterPopup == null)
        {
            m_filterPopup = UIPopupManager.GetPopup("ArtikelFilter");
        }

        if (m_filterPopup != null)
        {
            ArtikelFilterView.Instance.CreateContent(m_filter_list);
            m_filterPopup.Show();
        }
    }

    /// <summary>
    /// Takes the list chosen in the popup, refilters, scrolls to the top and hides the popup. It
    /// relies on FilterClick having set m_filterPopup.
    /// </summary>
    public void closeFilter(List<ArtikelFilterContent> p_list)
    {
        m_filter_list = p_list;
        refresh();
        ScrollView.verticalNormalizedPosition = 1;
        m_filterPopup.Hide();
    }

    /// <summary>
    /// Saves the edited quantities to whatever is bound: a movement, a favorite list, or, when
    /// neither is, it just returns to the main menu. Only real rows with non-empty quantity text
    /// become positions, so "0" is still saved as a position.
    /// </summary>
    public void UbernahmeClick()
    {
        if (m_bewegung != null)
        {
            decimal menge = 0;
            decimal wert = 0;

            List<BewePos> list = new List<BewePos>();

            for (int i = 0; i < m_list.Count; i++)
            {
                if (i < m_index_dummy)
                {
                    if (!Utils.IsnullOrEmpty(m_list[i].MengeField.text))
                    {
                        // IDs are built as kind-KompId-KompTyp-date-ArticleId, and the head ID
                        // below uses the same pattern without the article. Positions and head for
                        // one customer, kind and date therefore share a prefix.
                        BewePos pos = new BewePos
                        {
                            ID = m_bewe_id + "-" +
                                DALSALINConstant.CurrentUser.ConnectKompId.ToString() + "-" +
                                DALSALINConstant.CurrentUser.ConnectKompTyp + "-" +
                                Utils.ToDEShortDateSting(m_bewegung.getDatum()) + "-" + m_list[i].Art.Id.ToString(),
                            BeweID = m_bewe_id,
                            KompID = DALSALINConstant.CurrentUser.ConnectKompId,
                            KompTyp = DALSALINConstant.CurrentUser.ConnectKompTyp,
                            Datum = Utils.ToDEShortDateSting(m_bewegung.getDatum()),
                            ArtID = m_list[i].Art.Id,
                            ArtBez = m_list[i].Art.Bezeichnung,
                            Menge = Utils.DecimalParse(m_list[i].MengeField.text),
                            Menge2 = 0,
                            Preis = m_list[i].Art.Preis,
                            Kommentar = m_list[i].Kommentar,
                            Status = m_list[i].ContentPanel.GetComponent<ContentArtikelHolder>().getStatus()
                        };
                        // Totals add each quantity and quantity times price. Example: 12 at 1.50
                        // and 3 at 2.00 give Gesamtmenge 15 and Gesamtwert 24.00.
                        menge += Utils.DecimalParse(pos.Menge);
                        wert += Utils.DecimalParse(pos.Menge) * m_list[i].Art.Preis;

                        list.Add(pos);
                    }
                }
            }

            BeweKopf kopf = new BeweKopf
            {
                ID = m_bewe_id + "-" +
                    DALSALINConstant.CurrentUser.ConnectKompId.ToString() + "-" +
                    DALSALINConstant.CurrentUser.ConnectKompTyp + "-" +
                    Utils.ToDEShortDateSting(m_bewegung.getDatum()),
                BeweId = m_bewe_id,
                KompID = DALSALINConstant.CurrentUser.ConnectKompId,
                KompTyp = DALSALINConstant.CurrentUser.ConnectKompTyp,
                Datum = Utils.ToDEShortDateSting(m_bewegung.getDatum()),
                Status = (int)DALSALINConstant.BeweStatus.InBearbeitung,
                Gesamtmenge = menge,
                Gesamtwert = wert,
                Benu_LA = DALSALINConstant.CurrentUser.Id,
                LA_Datum = DateTime.Now,
                KzImportLock = false
            };

            // The notification is scheduled only for an order whose movement had no head before,
            // so saving again does not schedule it twice.
            if (kopf.BeweId == "BEST" &&
                m_bewegung.GetBeweKopf() == null)
            {
                ScheduleNotifcation.AddBestNotification(m_bewegung.getDatum());
            }

            // The head and sorted positions go to the view before they are saved, and the view is
            // refreshed after saving. m_bewegung is then cleared, so a later take-over no longer
            // writes to this movement.
            m_bewegung.setBeweKopf(kopf);
            m_bewegung.sortList(list);

            DbManager.Instance.SaveBewegung(kopf, list);

            m_bewegung.Refresh();
            ViewManager.Instance.ArtikelSuchenView.Hide();
            m_bewegung.showBest();

            m_bewegung = null;
        }
        else if (m_favorite != null)
        {
            // Favorite positions use the ID favoriteId-ArticleId. The total quantity is written
            // into the favorite head, which is then saved together with the positions.
            List<FFMengePos> list = new List<FFMengePos>();
            decimal menge = 0;
            for (int i = 0; i < m_list.Count; i++)
            {
                if (i < m_index_dummy)
                {
                    if (!Utils.IsnullOrEmpty(m_list[i].MengeField.text))
                    {
                        FFMengePos pos = new FFMengePos
                        {
                            ID = m_favorite_id + "-" + m_list[i].Art.Id.ToString(),
                            BeweId = "FAV",
                            KompID = DALSALINConstant.CurrentUser.ConnectKompId,
                            KompTyp = DALSALINConstant.CurrentUser.ConnectKompTyp,
                            ArtID = m_list[i].Art.Id,
                            ArtBez = m_list[i].Art.Bezeichnung,
                            Menge = Utils.DecimalParse(m_list[i].MengeField.text)
                        };
                        menge += pos.Menge;

                        list.Add(pos);
                    }
                }
            }

            m_favorite.refresh(list);
            DbManager.Instance.SaveFavoritePos(list);

            m_favorite.getKopf().Gesamtmenge = menge;
            DbManager.Instance.SaveFavoriteKopf(m_favorite.getKopf());
            ViewManager.Instance.ArtikelSuchenView.Hide();
            ViewManager.Instance.FavoritePosView.Show();

            m_favorite = null;
        }
        else
        {
            ViewManager.Instance.ArtikelSuchenView.Hide();
            ViewManager.Instance.HauptMenuView.Show();
        }
    }

    /// <summary>
    /// Opens article details and passes this view, its scroll rect and the current scroll position.
    /// </summary>
    private void InfoClicked(int p_itemIndex)
    {
        ArtikelView.Instance.Show(m_list[p_itemIndex].Art.Id, ViewManager.Instance.ArtikelSuchenView, ScrollView, ScrollView.verticalNormalizedPosition);
    }

    /// <summary>
    /// True when the pointer is within m_mouse_toleranz pixels of the press position on both axes.
    /// Example: press at (100,200) and click at (104,196) pass; a click at (106,200) fails.
    /// </summary>
    private bool isMouseOK()
    {
        bool retVal = false;

        if (m_mouseDownPosition.x <= Input.mousePosition.x + m_mouse_toleranz &&
            m_mouseDownPosition.x >= Input.mousePosition.x - m_mouse_toleranz &&
            m_mouseDownPosition.y <= Input.mousePosition.y + m_mouse_toleranz &&
            m_mouseDownPosition.y >= Input.mousePosition.y - m_mouse_toleranz)
        {
            retVal = true;
        }

        return retVal;
    }
    /// <summary>
    /// Reacts only to taps, not drags. In info mode a tap opens the article details. Otherwise an
    /// unswiped row closes the others; a closed row opens for editing, and a row that is open or
    /// still tweening is only highlighted again.
    /// </summary>
    private void ItemClicked(int p_itemIndex, GameObject p_panel, AdvancedInputField p_input)
    {
        if (isMouseOK())
        {
            if (m_bewe_id != "")
            {
                if (!p_panel.GetComponent<ContentArtikelHolder>().Button.GetComponent<SwipeToDelete>().HasSwipped())
                {
                    doCloseAllButCurrent(p_itemIndex);

                    if ((int)p_panel.GetComponent<RectTransform>().rect.height == (int)m_close_height)
                    {
                        p_panel.GetComponent<ContentArtikelHolder>().InputPanel.SetActive(true);

                        // The open height is reached by a 0.2 s tween, so in the meantime the
                        // height matches neither the closed nor the open value.
                        p_panel.GetComponent<RectTransform>().DOSizeDelta(new Vector2(p_panel.GetComponent<RectTransform>().sizeDelta.x, m_open_height), 0.2f);

                        p_panel.GetComponent<ContentArtikelHolder>().Button.GetComponent<SwipeToDelete>().Panel.GetComponent<Image>().color = DALSALINConstant.HoverPrimaryColor;
                        p_panel.GetComponent<ContentArtikelHolder>().setTextColor(DALSALINConstant.PrimaryButtonColor);

                        // The input is prefilled with the committed quantity, and "0" is shown as
                        // empty so typing replaces it.
                        p_input.Text = Utils.FormatNumber(m_list[p_itemIndex].MengeField.text);
                        if (p_input.Text == "0")
                        {
                            p_input.Text = "";
                        }
                        p_input.Select();
                        p_input.ManualSelect(BeginEditReason.PROGRAMMATIC_SELECT);

                        // When the input panel sits near the end of the scroll area, it is
                        // scrolled to the center so it stays visible.
                        if (ScrollView.isScrollLast(p_panel.GetComponent<ContentArtikelHolder>().InputPanel.GetComponent<RectTransform>()))
                        {
                            ScrollView.ScrollToCenter(p_panel.GetComponent<ContentArtikelHolder>().InputPanel.GetComponent<RectTransform>());
                        }
                    }
                    else
                    {
                        p_panel.GetComponent<ContentArtikelHolder>().Button.GetComponent<SwipeToDelete>().Panel.GetComponent<Image>().color = DALSALINConstant.HoverPrimaryColor;
                        p_panel.GetComponent<ContentArtikelHolder>().setTextColor(DALSALINConstant.PrimaryButtonColor);
                    }
                }
            }
            else
            {
                ArtikelView.Instance.Show(m_list[p_itemIndex].Art.Id, ViewManager.Instance.ArtikelSuchenView, ScrollView, ScrollView.verticalNormalizedPosition);
            }
        }
    }

    /// <summary>
    /// Hides the passed object by deactivating it.
    /// </summary>
    private void CompleteCallback(GameObject p_obj)
    {
        p_obj.SetActive(false);
    }
}
