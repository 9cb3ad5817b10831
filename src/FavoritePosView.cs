/*
 * Shows the positions of one list head (FFMengeKopf) as scrollable rows. The user can open a row
 * to edit its quantity, step it with plus/minus or the arrow keys, commit it, and swipe a row away
 * with an undo popup. showPos stores the head and asks DbManager to load the positions; refresh
 * then sorts them into m_listPos and builds one row per known article, plus eight filler rows,
 * through createContent. m_list is indexed by the counter m_index, which is also captured by every
 * row's listeners, so a row index is valid only until the next refresh. Update polls flags in
 * DALSALINConstant that popups set (undo, message-box answer), and AutoSave writes m_listPos and
 * the summed total back on leaving, focus loss or pause.
 */
using Doozy.Engine.UI;
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.EventSystems;
using System.Linq;
using AdvancedInputFieldPlugin;

public class FavoritePosView : MonoBehaviour
{
    public TMP_Text Title;
    public Transform ContentList;
    public GameObject ContentPrefab;
    public GameObject ContentPrefabDummy;

    /// <summary>
    /// Current sorted positions. Delete, undo and refresh each replace the sequence, while
    /// BestellClicked changes Menge on the objects it yields in place, so AutoSave saves those
    /// edits.
    /// </summary>
    public IOrderedEnumerable<FFMengePos> m_listPos;
    private Vector3 m_mouseDownPosition;
    /// <summary>
    /// Pixel tolerance per axis for isMouseOK: a release within 5 pixels of the press in both x and
    /// y counts as a tap, not a drag.
    /// </summary>
    private int m_mouse_toleranz = 5;
    /// <summary>
    /// The 190 is replaced in Start by the prefab's height; row heights are compared against this
    /// value to tell a closed row from an open one.
    /// </summary>
    private float m_close_height = 190f;
    /// <summary>
    /// Extra height an opened row grows by to show its input panel.
    /// </summary>
    private float m_input_height = 180f;
    public Button AddPosButton;
    private string m_id;
    private string m_typ;
    public ScrollRect ScrollView;
    public static FavoritePosView Instance;
    /// <summary>
    /// Number of rows created since the last ChildKiller. Each row's listeners capture the value
    /// current at its creation, which equals that row's index in m_list.
    /// </summary>
    private int m_index;
    /// <summary>
    /// Count of real article rows; m_list entries from this index on are filler rows from
    /// ContentPrefabDummy, which the loops over real rows skip.
    /// </summary>
    private int m_index_dummy;
    private List<ArtikelContent> m_list;
    private float m_open_height;
    private FFMengeKopf m_kopf;
    /// <summary>
    /// Last deleted position and its row index, restored by Update when DoBestPosDelUndo is set; a
    /// -1 index means nothing is pending.
    /// </summary>
    private FFMengePos m_undo_pos;
    /// <summary>
    /// True after each showPos and cleared by the first AddPosClick; it is passed on to
    /// ArtikelSuchen.
    /// </summary>
    private bool m_first_time = true;
    private int m_undo_index = -1;
    /// <summary>
    /// Row whose edited quantity awaits the answer to the "Menge übernehmen" question; -1 when
    /// none.
    /// </summary>
    private int m_askMengeIndex = -1;
    /// <summary>
    /// Input field rejected by the delivery-unit check, refocused by Update once the message is
    /// dismissed.
    /// </summary>
    private AdvancedInputField m_goInputField;

    public void Awake()
    {
        // Static handle to the single view; a second instance would overwrite it, and OnDestroy
        // clears it.
        Instance = this;
    }

    void OnDestroy()
    {
        Instance = null;
    }

    // Use this for initialization
    public void Start()
    {
        m_list = new List<ArtikelContent>();
        // Both heights follow the prefab, e.g. a 190 high prefab gives an open height of 190 + 180
        // = 370.
        m_close_height = ContentPrefab.GetComponent<RectTransform>().rect.height;
        m_open_height = m_close_height + m_input_height;
    }

    // Update is called once per frame
    public void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            // Press position kept so ItemClicked can compare it with the release position.
            m_mouseDownPosition = Input.mousePosition;
        }
        // Undo re-adds the removed position, ordered by name as deletePos orders it, and shows its
        // row again. The row was only hidden, never destroyed, so m_undo_index still points at it.
        if (DALSALINConstant.DoBestPosDelUndo && m_undo_pos != null)
        {
            DALSALINConstant.DoBestPosDelUndo = false;
            List<FFMengePos> work = m_listPos.ToList();
            work.Add(m_undo_pos);
            m_listPos = work.OrderBy<FFMengePos, string>(x => x.ArtBez);
            m_list[m_undo_index].ContentPanel.SetActive(true);
            m_undo_index = -1;
            m_undo_pos = null;
        }

        // Any button on the delivery-unit message refocuses the rejected input. Resetting the flag
        // here stops the block below from consuming the same answer.
        if (m_goInputField != null && DALSALINConstant.CurrentMeldButton != 0)
        {
            m_goInputField.ManualSelect(BeginEditReason.PROGRAMMATIC_SELECT);
            m_goInputField = null;
            DALSALINConstant.CurrentMeldButton = 0;
        }

        // Answer to the question asked in doCloseAllButCurrent. The index is cleared first so the
        // answer is handled once. Button 1 commits the typed quantity through BestellClicked; any
        // other answer leaves the position's Menge unchanged, and the row is already closed.
        if (DALSALINConstant.CurrentMeldButton != 0 && m_askMengeIndex != -1)
        {
            int workIndex = m_askMengeIndex;
            m_askMengeIndex = -1;
           
            if (DALSALINConstant.CurrentMeldButton == 1)
            {
                BestellClicked(m_list[workIndex].Art.Id, m_list[workIndex].ContentPanel.GetComponent<ContentFavoritePosHolder>(), m_list[workIndex].ContentPanel.GetComponent<ContentFavoritePosHolder>().Input);
            }
            DALSALINConstant.CurrentMeldButton = 0;

        }

        // tastatureingaben
        if (!UIPopup.AnyPopupVisible)
        {
            // Keys act only while no popup is visible. Escape goes back; Enter commits the row at
            // CurrentArtPanelIndex and clears that index; Up and Down step the same row's quantity
            // by one unit.
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                if (ViewManager.Instance.FavoritePosView.IsVisible)
                {
                    ZuruekClick();
                }
            }
            else if (Input.GetKeyDown(KeyCode.KeypadEnter) || Input.GetKeyDown(KeyCode.Return))
            {
                if (DALSALINConstant.CurrentArtPanelIndex != -1 && ViewManager.Instance.FavoritePosView.IsVisible)
                {
                    BestellClicked(m_list[DALSALINConstant.CurrentArtPanelIndex].Art.Id, m_list[DALSALINConstant.CurrentArtPanelIndex].ContentPanel.GetComponent<ContentFavoritePosHolder>(), m_list[DALSALINConstant.CurrentArtPanelIndex].ContentPanel.GetComponent<ContentFavoritePosHolder>().getInputField());
                    DALSALINConstant.CurrentArtPanelIndex = -1;
                }
            }
            else if (Input.GetKeyDown(KeyCode.UpArrow))
            {
                if (DALSALINConstant.CurrentArtPanelIndex != -1 && ViewManager.Instance.FavoritePosView.IsVisible)
                {
                    PlusMinusClicked(DALSALINConstant.CurrentArtPanelIndex, true, m_list[DALSALINConstant.CurrentArtPanelIndex].ContentPanel.GetComponent<ContentFavoritePosHolder>().getInputField());
                }
            }
            else if (Input.GetKeyDown(KeyCode.DownArrow))
            {
                if (DALSALINConstant.CurrentArtPanelIndex != -1 && ViewManager.Instance.FavoritePosView.IsVisible)
                {
                    PlusMinusClicked(DALSALINConstant.CurrentArtPanelIndex, false, m_list[DALSALINConstant.CurrentArtPanelIndex].ContentPanel.GetComponent<ContentFavoritePosHolder>().getInputField());
                }
            }

            if (ViewManager.Instance.FavoritePosView.IsVisible)
            {
                // The wheel delta is added straight to the normalized position, where 1 is the
                // top, so wheel up moves toward the top.
                if (Input.GetAxis("Mouse ScrollWheel") != 0f)
                {
                    ScrollView.verticalNormalizedPosition = ScrollView.verticalNormalizedPosition + Input.GetAxis("Mouse ScrollWheel");
                }
            }
        }

    }

    /// <summary>
    /// Losing focus saves the list so edits survive switching away.
    /// </summary>
    void OnApplicationFocus(bool hasFocus)
    {
        if (!hasFocus)
        {
            AutoSave();
        }
    }

    /// <summary>
    /// Pausing saves as well, e.g. when the app is sent to the background.
    /// </summary>
    void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
        {
            AutoSave();
        }
    }

    /// <summary>
    /// Rows are not built here: refresh builds them from the positions that getAllFFPos loads. For
    /// type "FBEST" the add button is hidden, and m_first_time is reset for the next AddPosClick.
    /// </summary>
    public void showPos(string p_typ, string p_id, string p_title, FFMengeKopf p_kopf)
    {
        Title.text = p_title;
        m_id = p_id;
        m_typ = p_typ;
        m_kopf = p_kopf;

        AddPosButton.gameObject.SetActive(m_typ != "FBEST");

        ViewManager.Instance.FavoritePosView.Show(false);
        ViewManager.Instance.FavoriteKopfView.Hide(false);
        DbManager.Instance.getAllFFPos(p_id);
        m_first_time = true;
    }

    /// <summary>
    /// Looks the article up by id in AlleSortedArtikel, where the last match wins. A position with
    /// no matching article gets no row and does not advance m_index, so m_list indices count
    /// created rows, not positions. All listeners are wired with the current m_index, which then
    /// moves on by one.
    /// </summary>
    private void createContent(string p_pos_id, int p_art_id, string p_bez, decimal p_menge)
    {
        ArtikelContent newContent = new ArtikelContent();
        newContent.PosId = p_pos_id;

        foreach (Artikel art in DALSALINConstant.AlleSortedArtikel.Where(x => x.Id == p_art_id))
        {
            newContent.Art = art;
        }

        if (newContent.Art != null)
        {
            GameObject panel = GameObject.Instantiate(ContentPrefab, ContentList);
            panel.GetComponent<ContentFavoritePosHolder>().SetData(
                m_typ, p_art_id, p_bez, p_menge, newContent.Art.Versandeinheit, newContent.Art.Preis, m_index
                , newContent.Art.KzLiefTag1
                , newContent.Art.KzLiefTag2
                , newContent.Art.KzLiefTag3
                , newContent.Art.KzLiefTag4
                , newContent.Art.KzLiefTag5
                , newContent.Art.KzLiefTag6
                , newContent.Art.KzLiefTag7
                , newContent.Art.KzBestellung
                , newContent.Art.Vorlauf);

            panel.GetComponent<ContentFavoritePosHolder>().setScrollRect(ScrollView);
            panel.GetComponent<ContentFavoritePosHolder>().Button.AddEventListener3(m_index, panel.GetComponent<ContentFavoritePosHolder>().ContentPanel, panel.GetComponent<ContentFavoritePosHolder>().Input, ItemClicked);
            panel.GetComponent<ContentFavoritePosHolder>().BestellButton.AddEventListener3(p_art_id, panel.GetComponent<ContentFavoritePosHolder>(), panel.GetComponent<ContentFavoritePosHolder>().Input, BestellClicked);
            panel.GetComponent<ContentFavoritePosHolder>().InputPanel.SetActive(false);
            panel.GetComponent<ContentFavoritePosHolder>().InfoButton.AddEventListener(m_index, InfoClicked);
            panel.GetComponent<ContentFavoritePosHolder>().PlusButton.AddEventListener3(m_index, true, panel.GetComponent<ContentFavoritePosHolder>().Input, PlusMinusClicked);
            panel.GetComponent<ContentFavoritePosHolder>().MinusButton.AddEventListener3(m_index, false, panel.GetComponent<ContentFavoritePosHolder>().Input, PlusMinusClicked);
            panel.GetComponent<ContentFavoritePosHolder>().Button.GetComponent<SwipeToDelete>().AddEventSwipeBeginListener(panel.GetComponent<ContentFavoritePosHolder>().Button, panel.GetComponent<ContentFavoritePosHolder>().ContentPanel, OnBeginDrag);

            panel.GetComponent<ContentFavoritePosHolder>().Button.GetComponent<SwipeToDelete>().AddEventSwipeEndListener(m_index, OnEndDrag);
            panel.GetComponent<ContentFavoritePosHolder>().Button.GetComponent<SwipeToDelete>().DeleteButton.AddEventListener(m_index, deletePos);
            panel.GetComponent<ContentFavoritePosHolder>().Button.GetComponent<SwipeToDelete>().Button2.AddEventListener(m_index, OptionsClick);

            panel.GetComponent<ContentFavoritePosHolder>().Menge.gameObject.SetActive(true);

            newContent.ContentPanel = panel.GetComponent<ContentFavoritePosHolder>().ContentPanel;
            newContent.InputPanel = panel.GetComponent<ContentFavoritePosHolder>().InputPanel;
            newContent.MengeField = panel.GetComponent<ContentFavoritePosHolder>().Menge;
            newContent.BezField = panel.GetComponent<ContentFavoritePosHolder>().Bezeichnung;
            newContent.Button = panel.GetComponent<ContentFavoritePosHolder>().Button;
            m_list.Add(newContent);
            m_index++;
        }
    }


    /// <summary>
    /// Example: a press at (100,200) and a release at (104,195) is a tap; a release at (106,200) is
    /// not, since x differs by 6.
    /// </summary>
    private bool isMouseOK()
    {
        bool result = false;

        if (
            (m_mouseDownPosition.x <= (Input.mousePosition.x + m_mouse_toleranz)) && (m_mouseDownPosition.x >= (Input.mousePosition.x - m_mouse_toleranz)) &&
            (m_mouseDownPosition.y <= (Input.mousePosition.y + m_mouse_toleranz)) && (m_mouseDownPosition.y >= (Input.mousePosition.y - m_mouse_toleranz))
            )
        {
            result = true;
        }

        return result;
    }

    /// <summary>
    /// Closes every open real row except the given one. A row counts as open when its height, cut
    /// to an int so fractional sizes from the tween still match, differs from the closed height. If
    /// its typed quantity differs from its shown quantity, the user is asked and the answer is
    /// handled in Update; the row closes at once either way.
    /// </summary>
    public void doCloseAllButCurrent(int p_itemIndex)
    {

        for (int i = 0; i < m_list.Count; i++)
        {
            if (i != p_itemIndex)
            {
                if (i < m_index_dummy)
                {
                    if ((int)m_list[i].ContentPanel.GetComponent<RectTransform>().rect.height != (int)m_close_height)
                    {                
                        if (Utils.DecimalParse(m_list[i].MengeField.text) != Utils.DecimalParse(m_list[i].ContentPanel.GetComponent<ContentFavoritePosHolder>().Input.Text))
                        {
                            m_askMengeIndex = i;
                            Utils.AskMeldung("Menge übernehmen", string.Format("Sie haben die Menge von Artikel {0} auf Menge {1} geändert. Wollen Sie die Menge übernehmen?", m_list[i].Art.Id, m_list[i].ContentPanel.GetComponent<ContentFavoritePosHolder>().Input.Text), "Ja", "Nein");
                        }

                        m_list[i].Button.GetComponent<SwipeToDelete>().Panel.GetComponent<Image>().color = DALSALINConstant.PrimaryColor;
                        m_list[i].Button.GetComponent<SwipeToDelete>().Panel2.GetComponent<Image>().color = DALSALINConstant.PrimaryColor;
                        m_list[i].ContentPanel.GetComponent<ContentFavoritePosHolder>().setTextColor(DALSALINConstant.PrimaryTextColor);
                        m_list[i].ContentPanel.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, m_close_height);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Does nothing if the pointer moved past the tolerance or the row was swiped. Other rows are
    /// always closed, but only "FAV" lists open a row. A closed row is highlighted, shows its
    /// input, grows to the open height over 0.2 s and focuses an input prefilled with the current
    /// quantity. An open row is only highlighted again.
    /// </summary>
    void ItemClicked(int p_itemIndex, GameObject p_panel, AdvancedInputField p_input)
    {
        if (isMouseOK() && !p_panel.GetComponent<ContentFavoritePosHolder>().Button.GetComponent<SwipeToDelete>().HasSwipped())
        {
            doCloseAllButCurrent(p_itemIndex);

            if (m_typ == "FAV")
            {
                if ((int)p_panel.GetComponent<RectTransform>().rect.height == (int)m_close_height)
                {
                    p_panel.GetComponent<ContentFavoritePosHolder>().Button.GetComponent<SwipeToDelete>().Panel.GetComponent<Image>().color = DALSALINConstant.HoverPrimaryColor ;
                    p_panel.GetComponent<ContentFavoritePosHolder>().Button.GetComponent<SwipeToDelete>().Panel2.GetComponent<Image>().color = DALSALINConstant.HoverPrimaryColor;
                    p_panel.GetComponent<ContentFavoritePosHolder>().setTextColor(DALSALINConstant.PrimaryButtonColor);
                    p_panel.GetComponent<ContentFavoritePosHolder>().InputPanel.gameObject.SetActive(true);
                    p_panel.GetComponent<RectTransform>().DOSizeDelta(new Vector2(p_panel.GetComponent<RectTransform>().sizeDelta.x, m_open_height), 0.2f);
                    p_input.Text = Utils.FormatNumber(p_panel.GetComponent<ContentFavoritePosHolder>().getMenge());
                    // A zero quantity shows as an empty field, so typing starts fresh.
                    if (p_input.Text == "0")
                    {
                        p_input.Text = "";
                    }
                    p_input.Select();
                    p_input.ManualSelect(BeginEditReason.PROGRAMMATIC_SELECT);

                    // When isScrollLast reports the input panel at the end of the list, it is
                    // centred so the opened area stays in view.
                    if (ScrollView.isScrollLast(p_panel.GetComponent<ContentFavoritePosHolder>().InputPanel.GetComponent<RectTransform>()))
                    {
                        ScrollView.ScrollToCenter(p_panel.GetComponent<ContentFavoritePosHolder>().InputPanel.GetComponent<RectTransform>());
                    }
                }
                else
                {
                    
                    p_panel.GetComponent<ContentFavoritePosHolder>().Button.GetComponent<SwipeToDelete>().Panel.GetComponent<Image>().color = DALSALINConstant.HoverPrimaryColor;
                    p_panel.GetComponent<ContentFavoritePosHolder>().Button.GetComponent<SwipeToDelete>().Panel2.GetComponent<Image>().color = DALSALINConstant.HoverPrimaryColor;
                    p_panel.GetComponent<ContentFavoritePosHolder>().setTextColor(DALSALINConstant.PrimaryButtonColor);
                }
            }
        }
    }

   

    /// <summary>
    /// Commits the typed quantity. When the user orders in delivery units and the article's unit is
    /// not zero, a quantity that is not a multiple is rejected. Example: unit 6 and input 10 give
    /// 10 % 6 = 4, so the message shows, the row stays open and the field is refocused later.
    /// Otherwise the quantity is written and the row closes.
    /// </summary>
    void BestellClicked(int p_art_id, ContentFavoritePosHolder p_holder, AdvancedInputField p_input)
    {
        bool gooon = true;

        if (DALSALINConstant.CurrentUser.KzInLiefereinheit)
        {
            if (p_holder.getVersandeinheit() != 0m)
            {
                if (Utils.DecimalParse(p_input.Text) % p_holder.getVersandeinheit() != 0m)
                {
                    gooon = false;
                    // Cleared here so Update's refocus waits for the answer to this message, not
                    // an earlier one.
                    DALSALINConstant.CurrentMeldButton = 0;
                    m_goInputField = p_input;
                    Utils.ShowMeldung("Falsche Liefereinheit (LE)!", $"Der Artikel darf nur in Einheiten von {Utils.FormatNumber(p_holder.getVersandeinheit())} Stück bestellt werden.", true);
                }
            }

        }
        if (gooon)
        {
            // An empty field commits as zero.
            if (Utils.IsnullOrEmpty(p_input.Text))
            {
                p_input.Text = "0";
            }


            // Matches by article id, so every position of this article gets the same quantity.
            foreach (FFMengePos work in m_listPos.Where(f => f.ArtID == p_art_id))
            {
                if (p_input.Text != null && p_input.Text != "")
                {
                    work.Menge = decimal.Parse(p_input.Text);
                }
                else
                {
                    work.Menge = 0m;
                }
            }

            p_holder.GetComponent<ContentFavoritePosHolder>().Button.GetComponent<SwipeToDelete>().Panel.GetComponent<Image>().color = DALSALINConstant.PrimaryColor;
            p_holder.GetComponent<ContentFavoritePosHolder>().Button.GetComponent<SwipeToDelete>().Panel2.GetComponent<Image>().color = DALSALINConstant.PrimaryColor;
            p_holder.GetComponent<ContentFavoritePosHolder>().setTextColor(DALSALINConstant.PrimaryTextColor);
            // setMenge runs before the row closes so its closed view shows the committed quantity.
            p_holder.setMenge();
            p_holder.GetComponent<ContentFavoritePosHolder>().ContentPanel.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, m_close_height);
            p_holder.GetComponent<ContentFavoritePosHolder>().InputPanel.gameObject.SetActive(false);
        } 
    }

    public void ShowGesamtClicked()
    {
        FavoriteGesamtView.Instance.showGesamt(m_listPos, Title.text);
    }

    /// <summary>
    /// The step is the article's delivery unit when the user orders in units and the unit is not
    /// zero; otherwise it is 1. An empty field starts from the displayed quantity. In unit mode an
    /// off-grid value is first snapped to the nearest multiple, with a remainder of half a unit
    /// rounding down. Example with unit 6: 10 % 6 = 4 &gt; 3 snaps to 12, so plus gives 18 and
    /// minus gives 6; 9 % 6 = 3 snaps to 6.
    /// </summary>
    void PlusMinusClicked(int p_index, bool p_plus, AdvancedInputField p_input)
    {
        decimal einheit = m_list[p_index].Art.Versandeinheit;
        if (einheit == 0m)
        {
            einheit = 1m;
        }
        
    
        if (!DALSALINConstant.CurrentUser.KzInLiefereinheit)
        {
            einheit = 1m;
        }


        if (Utils.IsnullOrEmpty(p_input.Text))
        {
            p_input.Text = m_list[p_index].MengeField.text;
        }

  
        decimal workValue = Utils.DecimalParse(p_input.Text);

        if (DALSALINConstant.CurrentUser.KzInLiefereinheit)
        {
            if (workValue % einheit != 0)
            {

                if (workValue % einheit <= einheit / 2)
                {
                    workValue = (int)(workValue / einheit) * einheit;
                } else
                {
                    workValue = ((int)(workValue / einheit) + 1) * einheit;
                }
            }
        }

        if (p_plus)
        {
            p_input.Text = Utils.FormatNumber(workValue + einheit);
        }
        else
        {
            p_input.Text = Utils.FormatNumber(workValue - einheit);
            // Minus never goes below zero.
            if (Utils.DecimalParse(p_input.Text) < 0)
            {
                p_input.Text = "0";
            }
        }
    }

    void InfoClicked(int p_itemIndex)
    {
        // The scroll view and its position go along so the article view can bring the list back to
        // the same spot.
        ArtikelView.Instance.Show(m_list[p_itemIndex].Art.Id, ViewManager.Instance.FavoritePosView, ScrollView, ScrollView.verticalNormalizedPosition);
    }

    /// <summary>
    /// Swiping is allowed only on a closed row of a "FAV" list. This compares exact float heights,
    /// unlike the int comparison used elsewhere.
    /// </summary>
    void OnBeginDrag(Button p_bt, GameObject p_contentPanel)
    {
        if (p_contentPanel.GetComponent<RectTransform>().rect.height == m_close_height)
        {
            if (m_typ != "FAV")
            {
                p_bt.GetComponent<SwipeToDelete>().SwipeAllowed = false;
            }
            else
            {
                p_bt.GetComponent<SwipeToDelete>().SwipeAllowed = true;
            }
        } else
        {
            p_bt.GetComponent<SwipeToDelete>().SwipeAllowed = false;
        }
    }

    /// <summary>
    /// Finishing a swipe deletes the row, as the delete button does.
    /// </summary>
    void OnEndDrag(int p_index)
    {
        deletePos(p_index);
    }

    /// <summary>
    /// The row is hidden rather than destroyed, so m_list indices and the listeners' captured
    /// indices stay valid and undo can show it again. Only one undo is kept: a second delete
    /// overwrites m_undo_pos and m_undo_index.
    /// </summary>
    void deletePos(int p_index)
    {
        m_list[p_index].ContentPanel.SetActive(false);
        m_list[p_index].Button.GetComponent<SwipeToDelete>().ReinitAll();

        // The row's own position is found by its id, so another row of the same article keeps its
        // position. Reassigning m_listPos inside the loop does not disturb it, since the loop
        // enumerates the sequence it started with.
        foreach (FFMengePos work in m_listPos.Where(f => f.ID == m_list[p_index].PosId))
        {
            m_undo_pos = work;
            List<FFMengePos> workPos = m_listPos.ToList();
            workPos.Remove(work);
            m_listPos = workPos.OrderBy<FFMengePos, string>(x => x.ArtBez);
        }

        m_undo_index = p_index;

        // A queued undo popup is hidden and removed first, so a single Del_Undo popup stands for
        // the latest deletion.
        if (UIPopupManager.IsInQueue("Del_Undo"))
        {
            UIPopupManager.HideCurrentVisiblePopup(true);
            UIPopupManager.RemoveFromQueue("Del_Undo", true);
        }

        UIPopup selectedPopup = UIPopupManager.GetPopup("Del_Undo");
        selectedPopup.Show(true);
        UIPopupManager.AddToQueue(selectedPopup, false);
    }

    /// <summary>
    /// Sorts by CurrentArtSort, falling back to article id ascending for other values. The result
    /// is an ordering over p_listPos, not a copy. It then rebuilds all rows from scratch and clears
    /// the popup queue.
    /// </summary>
    public void refresh(List<FFMengePos> p_listPos)
    {
        m_listPos = p_listPos.OrderBy<FFMengePos, int>(x => x.ArtID);
        if (DALSALINConstant.CurrentArtSort == "BEZ_ASC")
        {
            m_listPos = p_listPos.OrderBy<FFMengePos, string>(x => x.ArtBez);
        }
        else if(DALSALINConstant.CurrentArtSort == "ID_ASC")
        {
            m_listPos = p_listPos.OrderBy<FFMengePos, int>(x => x.ArtID);
        }
        else if (DALSALINConstant.CurrentArtSort == "BEZ_DESC")
        {
            m_listPos = p_listPos.OrderByDescending<FFMengePos, string>(x => x.ArtBez);
        }
        else if (DALSALINConstant.CurrentArtSort == "ID_DESC")
        {
            m_listPos = p_listPos.OrderByDescending<FFMengePos, int>(x => x.ArtID);
        }
        ChildKiller();
        if (m_listPos != null)
        {
            if (p_listPos.Count > 0)
            {
               
                foreach (FFMengePos work in m_listPos)
                {
                    createContent(work.ID, work.ArtID, work.ArtBez, work.Menge);                   
                    
                }
                
                // Eight filler rows follow the real rows only when positions exist; their
                // listeners get the indices after the real rows, and the list scrolls to the top.
                m_index_dummy = m_index;
                for (int i = 0; i < 8; i++)
                {
                    GameObject panel = GameObject.Instantiate(ContentPrefabDummy, ContentList);
                    panel.GetComponent<ContentArtikelHolder>().Button.AddEventListener2(m_index, panel.GetComponent<ContentArtikelHolder>().ContentPanel, ItemDummyClicked);
                    ArtikelContent newContent = new ArtikelContent();
                    newContent.ContentPanel = panel.GetComponent<ContentArtikelHolder>().ContentPanel;
                    newContent.InputPanel = panel.GetComponent<ContentArtikelHolder>().InputPanel;
                    newContent.MengeField = panel.GetComponent<ContentArtikelHolder>().Menge;
                    newContent.BezField = panel.GetComponent<ContentArtikelHolder>().Bezeichnung;
                    newContent.Button = panel.GetComponent<ContentArtikelHolder>().Button;
                    m_list.Add(newContent);
                    m_index++;
                }
                ScrollView.verticalNormalizedPosition = 1f;

            }
        }
        UIPopupManager.ClearQueue(false);

    }


    /// <summary>
    /// Tapping a filler row closes and resets every real row without asking about changed
    /// quantities, unlike doCloseAllButCurrent.
    /// </summary>
    void ItemDummyClicked(int p_itemIndex, GameObject p_panel)
    {
        for (int i = 0; i < m_list.Count; i++)
        {
            if (i < m_index_dummy)
            {
                m_list[i].ContentPanel.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, m_close_height);
                m_list[i].Button.GetComponent<SwipeToDelete>().Panel.GetComponent<Image>().color = DALSALINConstant.PrimaryColor;
                m_list[i].Button.GetComponent<SwipeToDelete>().Panel2.GetComponent<Image>().color = DALSALINConstant.PrimaryColor;
                m_list[i].ContentPanel.GetComponent<ContentFavoritePosHolder>().setTextColor(DALSALINConstant.PrimaryTextColor);
            }
        }
    }


    void OptionsClick(int p_index)
    {
        
    }

    /// <summary>
    /// Destroy takes effect at the end of the frame, so old panels linger for that frame. The
    /// counter and list restart at zero so new rows get indices from 0.
    /// </summary>
    public void ChildKiller()
    {
        m_index = 0;
        foreach (Transform child in ContentList)
        {
            GameObject.Destroy(child.gameObject);
        }

        m_list = new List<ArtikelContent>();
    }

    /// <summary>
    /// Works only once positions are loaded. It saves all positions, then the head with Gesamtmenge
    /// set to their sum, e.g. quantities 12, 0 and 6 give 18. m_kopf comes from showPos.
    /// </summary>
    private void AutoSave()
    {
        UIPopupManager.ClearQueue(false);
       
        if (m_listPos != null)
        {
            DbManager.Instance.SaveFavoritePos(m_listPos.ToList<FFMengePos>());

            decimal gesamtmenge = 0m;

            foreach (FFMengePos work in m_listPos)
            {
                gesamtmenge += work.Menge;
            }

            m_kopf.Gesamtmenge = gesamtmenge;

            DbManager.Instance.SaveFavoriteKopf(m_kopf);
        }
    }

    public FFMengeKopf getKopf()
    {
        return m_kopf;
    }

    /// <summary>
    /// Exposes the current positions; the setter swaps in a new sequence and ignores the one
    /// already held.
    /// </summary>
    public IOrderedEnumerable<FFMengePos> Position
    {
        get { return m_listPos; }
        set
        {
            if (m_listPos == value)
            {
                return;
            }
            else
            {
                m_listPos = value;

            }
        }
    }

    /// <summary>
    /// Saves before refreshing the head view, then swaps the two views.
    /// </summary>
    public void ZuruekClick()
    {
        AutoSave();
        FavoriteKopfView.Instance.refresh();
        ViewManager.Instance.FavoriteKopfView.Show(false);
        ViewManager.Instance.FavoritePosView.Hide(false);
    }

    /// <summary>
    /// Opens the article search for this list id; the flag is true only on the first call after
    /// showPos.
    /// </summary>
    public void AddPosClick()
    {
         
        ArtikelSuchen.Instance.showView(this,m_id, m_first_time);
        m_first_time = false;
    }

}
