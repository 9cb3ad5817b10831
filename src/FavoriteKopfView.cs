/*
 * Shows the current user's FFMengeKopf records as a scrollable list of prefab rows, in either
 * "FAV" or "FBEST" mode, and turns taps, swipes, keys and shared flags into creating, renaming,
 * copying, reordering and deleting those records. showFavorite sets the mode and asks DbManager
 * for the records, and refresh(List) rebuilds one row per record in Sequenz order. Update polls
 * static flags on DALSALINConstant, such as a newly entered name, a rename or copy target, or an
 * undo request, and acts on them once. Deletion is two-step: a swiped row is only hidden and its
 * ID queued, and deleteFavoriteInDB later removes the queued records from the database and from
 * m_listKopf, so the latest hide can be undone until then. Sort mode hands the row list and scroll
 * view to DALSALINConstant for dragging, and UpdateSequenzNachOrder writes the resulting order
 * back as Sequenz values.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class FavoriteKopfView : MonoBehaviour
{
    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so it is null whenever no instance of the view is
    /// alive.
    /// </summary>
    public static FavoriteKopfView Instance;
    public Transform ContentList;
    public GameObject ContentPrefab;
    /// <summary>
    /// The loaded records. It is replaced wholesale by refresh(List) and is null until that runs.
    /// createKopf appends to it, and the copy methods treat its last entry as the record just
    /// created.
    /// </summary>
    public List<FFMengeKopf> m_listKopf;
    public ScrollRect ScrollView;
    public TMP_Text Lab_info;
    public TMP_Text Lab_info2;
    public TMP_Text Title;
    public Button FavoriteSortButton;
    public Button AddNewFavorite;
    public GameObject PosOptions;
    public GameObject PosOptionsOverlay;
    /// <summary>
    /// Either "FAV" or "FBEST". It prefixes new record IDs and the query key, and it decides
    /// whether swiping, the sort button and the add button are available.
    /// </summary>
    private string m_typ = "FAV";
    /// <summary>
    /// Index given to the next row. Every listener on a row captures it, so it always equals that
    /// row's position in m_list. ChildKiller resets it to 0.
    /// </summary>
    private int m_index = 0;
    /// <summary>
    /// -1 means nothing can be undone. Otherwise it is the m_list index of the most recently hidden
    /// row.
    /// </summary>
    private int m_undo_index = -1;
    /// <summary>
    /// Highest Nr seen by refresh. createKopf increments it before use, so if the highest Nr is 4,
    /// the new record gets Nr 4+1=5 and an ID ending in "-5".
    /// </summary>
    private int m_max_kopf_id;
    private int m_max_sequence;
    /// <summary>
    /// Recorded on every left mouse press in Update. isMouseOK and the options popup placement both
    /// read it.
    /// </summary>
    private Vector3 m_mouseDownPosition;
    private int m_mouse_toleranz = 5;
    /// <summary>
    /// Rows in creation order. Hidden rows stay in the list, so the captured indices remain valid
    /// until the next rebuild.
    /// </summary>
    private List<GameObject> m_list;
    private float m_popup_size = 270f;
    /// <summary>
    /// IDs of rows that are hidden but not yet deleted from the database.
    /// </summary>
    private List<string> m_list_delete;
    /// <summary>
    /// Name for a copy of the current BewegungView positions. It is held here while the record list
    /// is still being loaded.
    /// </summary>
    private string m_tmp_kopie_name = "";

    private void Awake()
    {
        Instance = this;
    }
    void OnDestroy()
    {
        Instance = null;
    }
    void Start()
    {
        disableOptions();

        m_list_delete = new List<string>();
    }
    public void FavoriteSortClick()
    {
        // A null DragContenList means sort mode is off, so this click switches it on. Scrolling is
        // disabled so that drags move rows instead of scrolling, the drag handles are shown, and
        // adding is hidden.
        if (DALSALINConstant.DragContenList == null)
        {
            ScrollView.enabled = false;
            DALSALINConstant.DragContenList = m_list;
            DALSALINConstant.DragScrollRect = ScrollView;
            FavoriteSortButton.GetComponent<Image>().color = DALSALINConstant.SecondaryColor;
            foreach (Transform child in ContentList)
            {
                child.GetComponent<ContentFavoriteKopfHolder>().SetSortImageVisible(true);
            }
            AddNewFavorite.gameObject.SetActive(false);

        }
        else
        {
            // Leaving sort mode restores scrolling, the button colour, the hidden handles and the
            // add button.
            DALSALINConstant.DragContenList = null;
            DALSALINConstant.DragScrollRect = null;
            ScrollView.enabled = true;
            FavoriteSortButton.GetComponent<Image>().color = DALSALINConstant.AccentColor;
            foreach (Transform child in ContentList)
            {
                child.GetComponent<ContentFavoriteKopfHolder>().SetSortImageVisible(false);
            }
            AddNewFavorite.gameObject.SetActive(true);
        }
    }
    void OnApplicationFocus(bool hasFocus)
    {
        // App wird im "Hintergrund" verlassen
        if (!hasFocus)
        {
            // Queued deletions are committed when the app loses focus or is paused, so the hidden
            // rows are also deleted when the view is never left through ZuruekClick.
            deleteFavoriteInDB();
        }
    }
    void OnApplicationPause(bool pauseStatus)
    {
        // App wird in den "Hintergrund" verlagert
        if (pauseStatus)
        {
            deleteFavoriteInDB();
        }
    }   

    /// <summary>
    /// Increments both counters, then builds the ID as m_typ-ConnectKompId-ConnectKompTyp-Nr, for
    /// example "FAV-12-3-5" for KompId 12, KompTyp 3 and new Nr 5. Passing p_createContent false
    /// lets a caller add the row only after the positions have been summed.
    /// </summary>
    private void createKopf(string p_name,bool p_createContent,decimal p_gesamtmenge)
    {
        m_max_kopf_id++;
        m_max_sequence++;
        FFMengeKopf kopf = new FFMengeKopf();
        kopf.BeweId = m_typ;
        kopf.Bezeichnung = p_name;
        kopf.ID = m_typ+"-" + DALSALINConstant.CurrentUser.ConnectKompId + "-" + DALSALINConstant.CurrentUser.ConnectKompTyp + "-" + m_max_kopf_id;
        kopf.Nr = m_max_kopf_id;
        kopf.KompTyp = DALSALINConstant.CurrentUser.ConnectKompTyp;
        kopf.KompID = DALSALINConstant.CurrentUser.ConnectKompId;
        kopf.Benu_LA = DALSALINConstant.CurrentUser.Id;
        kopf.LA_Datum = System.DateTime.Now;
        kopf.Benu_EA = DALSALINConstant.CurrentUser.Id;
        kopf.EA_Datum = System.DateTime.Now;
        kopf.Gesamtmenge = p_gesamtmenge;
        kopf.Sequenz = m_max_sequence;
        m_listKopf.Add(kopf);
        if(p_createContent)
        {
            CreateContent(kopf.ID, kopf.Bezeichnung, kopf.Gesamtmenge, kopf.Sequenz);
        }
        // A record now exists, so both empty-list labels are hidden.
        Lab_info.gameObject.SetActive(false);
        Lab_info2.gameObject.SetActive(false);
        DbManager.Instance.SaveFavoriteKopf(kopf);
        DbManager.Instance.setHatFavorite(1);

    }
    /// <summary>
    /// Copies the given positions onto the last record in m_listKopf, which must be the one just
    /// created by createKopf. Each new position ID uses the current m_max_kopf_id, which is that
    /// record's Nr. The total is the sum of Menge, so amounts of 2 and 3.5 give 5.5. The record is
    /// saved again before its row is built, so the row shows this total.
    /// </summary>
    public void KopiePos(List<FFMengePos> p_list)
    {
        disableOptions();
        // Clears both copy flags, so the next name entered in Update is treated as a plain
        // creation.
        DALSALINConstant.FavoriteKopie = false;
        DALSALINConstant.BestFavoriteKopie = false;
        if (p_list != null && p_list.Count > 0)
        {
          
            List<FFMengePos> listFut = new List<FFMengePos>();
            decimal sum = 0;
            foreach (FFMengePos bp in p_list)
            {
                FFMengePos fut = new FFMengePos();
                fut.ID = bp.BeweId + "-" + bp.KompID + "-" + bp.KompTyp + "-" + m_max_kopf_id + "-" + bp.ArtID;
                fut.BeweId = bp.BeweId;
                fut.ArtID = bp.ArtID;
                fut.ArtBez = bp.ArtBez;
                fut.Nr = bp.Nr;
                fut.KompID = bp.KompID;
                fut.KompTyp = bp.KompTyp;
                fut.Menge = bp.Menge;
                sum += fut.Menge;
                listFut.Add(fut);
            }
            m_listKopf[m_listKopf.Count-1].Gesamtmenge = sum;
            DbManager.Instance.SaveFavoriteKopf(m_listKopf[m_listKopf.Count - 1]);
            CreateContent(m_listKopf[m_listKopf.Count - 1].ID, m_listKopf[m_listKopf.Count - 1].Bezeichnung, m_listKopf[m_listKopf.Count - 1].Gesamtmenge, m_listKopf[m_listKopf.Count - 1].Sequenz);
            DbManager.Instance.SaveFavoritePos(listFut);
        }
        Doozy.Engine.UI.UIPopupManager.ClearQueue(false);
        Utils.ShowQuickInfo("Favoritenliste wurde erfolgreich erstellt");
    }

    /// <summary>
    /// Builds a new "FAV" record from BewegungView's current BestPosition entries. Each position
    /// gets BeweId "FAV" and Nr 0, and Menge.Value requires every entry to have an amount. If there
    /// are no entries, no record is created.
    /// </summary>
    public void KopiePosFromCurrentBewe()
    {
        disableOptions();
        if (BewegungView.Instance.BestPosition != null && BewegungView.Instance.BestPosition.Count() > 0)
        {
            List<FFMengePos> listFut = new List<FFMengePos>();
            decimal sum = 0;
            // createKopf runs before the loop so that m_max_kopf_id already holds the new Nr that
            // goes into each position ID. No row is built yet because the total is still 0.
            createKopf(m_tmp_kopie_name, false, sum);
            foreach (BewePos bp in BewegungView.Instance.BestPosition)
            {
                FFMengePos fut = new FFMengePos();
                fut.ID = "FAV" + "-" + bp.KompID + "-" + bp.KompTyp + "-" + m_max_kopf_id + "-" + bp.ArtID;
                fut.BeweId = "FAV"; ;
                fut.ArtID = bp.ArtID;
                fut.ArtBez = bp.ArtBez;
                fut.Nr = 0;
                fut.KompID = bp.KompID;
                fut.KompTyp = bp.KompTyp;
                fut.Menge = bp.Menge.Value;
                sum += fut.Menge;
                listFut.Add(fut);
            }
            // The record is saved a second time, now carrying the summed total.
            m_listKopf[m_listKopf.Count - 1].Gesamtmenge = sum;
            CreateContent(m_listKopf[m_listKopf.Count - 1].ID, m_listKopf[m_listKopf.Count - 1].Bezeichnung, m_listKopf[m_listKopf.Count - 1].Gesamtmenge, m_listKopf[m_listKopf.Count - 1].Sequenz);
            DbManager.Instance.SaveFavoritePos(listFut);
            DbManager.Instance.SaveFavoriteKopf(m_listKopf[m_listKopf.Count - 1]);
        }
        Doozy.Engine.UI.UIPopupManager.ClearQueue(false);
    }


    /// <summary>
    /// Ranks the rows by world Y, highest first, so the top row gets Sequenz 0, the next 1, and so
    /// on, and each matched record is saved. With three matched rows, m_max_sequence ends at 3, and
    /// the next createKopf assigns Sequenz 4. DragContenList must be set, which means sort mode
    /// must be on.
    /// </summary>
    public void UpdateSequenzNachOrder()
    {
        m_max_sequence = 0;
        foreach (GameObject gd in DALSALINConstant.DragContenList.OrderByDescending(x=>x.transform.position.y))
        {
            for(int i=0;i< m_listKopf.Count;i++)
            {
                if (m_listKopf[i].ID == gd.GetComponent<ContentFavoriteKopfHolder>().getID())
                {
                    m_listKopf[i].Sequenz = m_max_sequence;
                    m_max_sequence++;
                    DbManager.Instance.SaveFavoriteKopf(m_listKopf[i]);
                    break;
                }
            }

        }
    }
    public void createNewFavoriteFromBewe()
    {
        // The name and flag are cleared afterwards, so a later refresh(List) does not make the
        // copy a second time.
        KopiePosFromCurrentBewe();
        m_tmp_kopie_name = "";
        DALSALINConstant.BestFavoriteKopie = false;
        Utils.ShowQuickInfo("Favoritenliste wurde erfolgreich erstellt");
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            m_mouseDownPosition = Input.mousePosition;
        }

        // A non-empty name is a request. Clearing it at once means each request is handled in one
        // frame only.
        if (DALSALINConstant.NewFavoriteName != "" )
        {
            string name = DALSALINConstant.NewFavoriteName;
            DALSALINConstant.NewFavoriteName = "";
            // An empty FavoriteRenameID means a new record is wanted. Otherwise the ID names the
            // record to rename or to copy from.
            if (Utils.IsnullOrEmpty(DALSALINConstant.FavoriteRenameID))
            {
                disableOptions();
                // create new Kopf
                if (DALSALINConstant.BestFavoriteKopie)
                {
                    m_tmp_kopie_name = name;
                    // If the records are not loaded yet, only the query is sent. The name waits in
                    // m_tmp_kopie_name, and refresh(List) completes the copy when the list
                    // arrives.
                    if(m_listKopf != null)
                    {
                        createNewFavoriteFromBewe();
                    }
                    else
                    {
                        DbManager.Instance.getAllFFKopf(m_typ + "-" + DALSALINConstant.CurrentUser.ConnectKompId.ToString() + "-" + DALSALINConstant.CurrentUser.ConnectKompTyp);
                    }

                }
                else
                {
                    // A plain new record with total 0 and its own row.
                    createKopf(name, true, 0);
                }
            }
            else
            {

                  // Renames the matching record, saves it, and updates the label of its row.
                  if (!DALSALINConstant.FavoriteKopie)
                  {
                    disableOptions();
                    // change existing Name
                    for (int i=0;i< m_listKopf.Count;i++)
                    {
                        if (m_listKopf[i].ID == DALSALINConstant.FavoriteRenameID)
                        {
                            m_listKopf[i].Bezeichnung = name;
                            DbManager.Instance.SaveFavoriteKopf(m_listKopf[i]);

                            foreach (Transform child in ContentList)
                            {
                                if (child.GetComponent<ContentFavoriteKopfHolder>().getID() == DALSALINConstant.FavoriteRenameID)
                                {
                                    child.GetComponent<ContentFavoriteKopfHolder>().SetBez(name);
                                    break;
                                }
                            }
                            break;
                        }
                    }
                  }
                  else
                  {
                    // create new Kopf und Pos - Kopie von existing
                    createKopf(name, false, 0);
                    // Creates the copy's record without a row, then requests the source record's
                    // positions. KopiePos expects this record to still be last in m_listKopf when
                    // it runs.
                    DbManager.Instance.getAllFFPos(DALSALINConstant.FavoriteRenameID);
                }
                DALSALINConstant.FavoriteRenameID = "";


            }


        }

        // Restores only the latest hidden row. Removing its ID from the queue keeps it from being
        // deleted, and resetting the index leaves nothing further to undo.
        if (DALSALINConstant.DoBestPosDelUndo && m_undo_index != -1)
        {
            DALSALINConstant.DoBestPosDelUndo = false;
            m_list[m_undo_index].SetActive(true);
            m_list_delete.Remove(m_list[m_undo_index].GetComponent<ContentFavoriteKopfHolder>().getID());
            m_undo_index = -1;
        }
        // Keys and the wheel act only while no popup is shown: Escape goes back, Plus adds a
        // record, and the wheel delta is added to the normalized position, where 1 is the top.
        if (!Doozy.Engine.UI.UIPopup.AnyPopupVisible)
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                if (ViewManager.Instance.FavoriteKopfView.IsVisible)
                {
                    ZuruekClick();
                }
            }
            else if (Input.GetKeyDown(KeyCode.Plus) || Input.GetKeyDown(KeyCode.KeypadPlus))
            {
                if (ViewManager.Instance.FavoriteKopfView.IsVisible)
                {
                    addNewFavoriteClick();
                }
            }
            if (ViewManager.Instance.FavoriteKopfView.IsVisible)
            {
                if (Input.GetAxis("Mouse ScrollWheel") != 0)
                {
                    ScrollView.verticalNormalizedPosition += Input.GetAxis("Mouse ScrollWheel");
                }
            }
        }
    }
    public void disableOptions()
    {
        PosOptions.SetActive(false);
        PosOptionsOverlay.SetActive(false);
    }
    public  void PointerClick()
    {
        disableOptions();
    }
    /// <summary>
    /// True when the current pointer is within 5 px of the press position on both axes. A press at
    /// (100,200) with the pointer at (104,197) counts as a tap, while (106,200) does not, so drags
    /// and scrolls do not open items.
    /// </summary>
    private bool isMouseOK()
    {
        bool ret = false;
        if ((m_mouseDownPosition.x <= Input.mousePosition.x + m_mouse_toleranz) &&
                (m_mouseDownPosition.x >= Input.mousePosition.x - m_mouse_toleranz) &&
                (m_mouseDownPosition.y <= Input.mousePosition.y + m_mouse_toleranz) &&
                (m_mouseDownPosition.y >= Input.mousePosition.y - m_mouse_toleranz))
        {
            ret = true;
        }
        return ret;
    }

    /// <summary>
    /// For each queued ID, deletes the record in the database and removes the first matching record
    /// from m_listKopf. The queue is then cleared, and the has-favorite flag is set from whether
    /// any records remain. The hidden rows stay in m_list.
    /// </summary>
    private void deleteFavoriteInDB()
    {
        if(m_list_delete != null && m_list_delete.Count > 0)
        {
            for(int i=0;i< m_list_delete.Count;i++)
            {
                DbManager.Instance.deleteFavorite(m_list_delete[i]);
                for(int c=0;c< m_listKopf.Count;c++)
                {
                    if(m_listKopf[c].ID == m_list_delete[i])
                    {
                        m_listKopf.RemoveAt(c);
                        break;
                    }
                }

            }
            m_list_delete.Clear();
            if (m_listKopf != null && m_listKopf.Count() > 0)
            {
                DbManager.Instance.setHatFavorite(1);
            }
            else
            {
                DbManager.Instance.setHatFavorite(0);
            }
        }
    }
    /// <summary>
    /// Opens a record only outside sort mode, on a tap, and when its row is not swiped open. The
    /// record is captured before deleteFavoriteInDB, because that call removes entries and shifts
    /// the indices of m_listKopf.
    /// </summary>
    public void ItemClicked(int p_index, string p_id, string p_bez)
    {
        disableOptions();
        if (DALSALINConstant.DragContenList == null && isMouseOK() && 
            !m_list[p_index].GetComponent<ContentFavoriteKopfHolder>().Button.GetComponent<SwipeToDelete>().HasSwipped())
        {
            for (int i = 0; i < m_listKopf.Count; i++)
            {
                if (m_listKopf[i].ID == p_id)
                {
                    FFMengeKopf l_kopf = m_listKopf[i];
                    deleteFavoriteInDB();
                    FavoritePosView.Instance.showPos(m_typ, p_id, p_bez, l_kopf);
                    break;
                }
            }
        }
    }


    /// <summary>
    /// Takes the loaded records. In "FAV" mode it sets the has-favorite flag, then rebuilds the
    /// rows. If a copy from the current BewegungView is waiting, it completes the copy now that
    /// m_listKopf exists.
    /// </summary>
    public void refresh(List<FFMengeKopf> p_listKopf)
    {
        m_listKopf = p_listKopf;
        if(m_typ == "FAV")
        {
            if (m_listKopf != null && m_listKopf.Count() > 0)
            {
                DbManager.Instance.setHatFavorite(1);
            }
            else
            {
                DbManager.Instance.setHatFavorite(0);
            }
        }
        refresh();
        if (DALSALINConstant.BestFavoriteKopie && !Utils.IsnullOrEmpty(m_tmp_kopie_name))
        {
            createNewFavoriteFromBewe();
       }
    }
    /// <summary>
    /// Destroys and recreates all rows in Sequenz order. The max counters are only ever raised
    /// here, never lowered. For an empty or missing list, only the label text is switched to the
    /// "FBEST" wording.
    /// </summary>
    public void refresh()
    {
        ChildKiller();
        if (m_listKopf != null)
        {
            if (m_listKopf.Count > 0)
            {
                Lab_info.gameObject.SetActive(false);
                Lab_info2.gameObject.SetActive(false);

                
                m_index = 0;
                m_list = new List<GameObject>();
                foreach (FFMengeKopf kopf in m_listKopf.OrderBy(x => x.Sequenz))
                {
                    CreateContent(kopf.ID, kopf.Bezeichnung, kopf.Gesamtmenge, kopf.Sequenz);
                    if (kopf.Nr > m_max_kopf_id)
                    {
                        m_max_kopf_id = kopf.Nr;
                    }
                    if(kopf.Sequenz > m_max_sequence)
                    {
                        m_max_sequence = kopf.Sequenz;
                    }
                }
                // Scrolls back to the top after the rebuild.
                ScrollView.verticalNormalizedPosition = 1f;
            }
            else
            {
                if(m_typ != "FAV")
                {
                    Lab_info.text = Lab_info.text.Replace("Favoritenlisten", "Festbestellungen");
                    Lab_info2.gameObject.SetActive(false);
                }                
            }
        }
        else
        {
            if (m_typ != "FAV")
            {
               Lab_info2.gameObject.SetActive(false);
                Lab_info.text = Lab_info.text.Replace("Favoritenlisten", "Festbestellungen");
            }

                                
        }
        Doozy.Engine.UI.UIPopupManager.ClearQueue(false);
    }
    /// <summary>
    /// Destroy removes the old rows at the end of the frame. Resetting m_index and m_list makes the
    /// new rows start again at index 0.
    /// </summary>
    public void ChildKiller()
    {
        m_index = 0;
        foreach (Transform child in ContentList)
        {
            Destroy(child.gameObject);
        }
        m_list = new List<GameObject>();
    }
    /// <summary>
    /// Every listener on the row is bound with the current m_index, which is the row's position in
    /// m_list. In "FBEST" mode, swiping is disabled on each row.
    /// </summary>
    public void CreateContent(string p_id, string p_bez,decimal p_gesamtmenge,int p_sequenz)
    {
        GameObject contentObject = Instantiate(ContentPrefab, ContentList);
        contentObject.GetComponent<ContentFavoriteKopfHolder>().SetData(m_typ,p_id, p_bez,m_index, p_gesamtmenge,p_sequenz);
        contentObject.GetComponent<ContentFavoriteKopfHolder>().Button.AddEventListener3(m_index, p_id, p_bez, ItemClicked);
        contentObject.GetComponent<ContentFavoriteKopfHolder>().Button.GetComponent<SwipeToDelete>().AddEventSwipeEndListener(m_index, OnEndDrag);
        contentObject.GetComponent<ContentFavoriteKopfHolder>().Button.GetComponent<SwipeToDelete>().AddEventSwipeBeginListener(contentObject.GetComponent<ContentFavoriteKopfHolder>().Button,"", OnBeginDrag);
        contentObject.GetComponent<ContentFavoriteKopfHolder>().Button.GetComponent<SwipeToDelete>().DeleteButton.AddEventListener(m_index, deleteFavorite);
        contentObject.GetComponent<ContentFavoriteKopfHolder>().Button.GetComponent<SwipeToDelete>().Button2.AddEventListener(m_index, OptionsClick);
        if(m_typ == "FBEST")
        {
            contentObject.GetComponent<ContentFavoriteKopfHolder>().Button.GetComponent<SwipeToDelete>().SwipeAllowed = false;
        }

        m_list.Add(contentObject);
        m_index++;
    }
    /// <summary>
    /// Decided at the start of each swipe: swiping is allowed only in "FAV" mode and only while
    /// sort mode is off.
    /// </summary>
    private void OnBeginDrag(Button p_bt,string p_tmp)
    {
        if (m_typ != "FAV")
        {
            p_bt.GetComponent<SwipeToDelete>().SwipeAllowed = false;
        }
        else
        {
            if (DALSALINConstant.DragContenList == null)
            {
                p_bt.GetComponent<SwipeToDelete>().SwipeAllowed = true;
            }
            else
            {
                p_bt.GetComponent<SwipeToDelete>().SwipeAllowed = false;
            }
        }
    }
    /// <summary>
    /// A completed swipe is treated the same as pressing the delete button.
    /// </summary>
    private void OnEndDrag(int p_index)
    {
        deleteFavorite(p_index);
    }
    /// <summary>
    /// Hides the row, resets its swipe state, queues its ID and remembers its index for undo. Any
    /// queued "Del_Undo" popup is hidden and removed before a new one is queued, so only one undo
    /// prompt exists, and it covers only the latest row.
    /// </summary>
    private void deleteFavorite(int p_index)
    {
        disableOptions();
        m_list[p_index].SetActive(false);
        m_list[p_index].GetComponent<ContentFavoriteKopfHolder>().Button.GetComponent<SwipeToDelete>().ReinitAll();
        
        m_list_delete.Add(m_list[p_index].GetComponent<ContentFavoriteKopfHolder>().getID());
        m_undo_index = p_index;


        if (Doozy.Engine.UI.UIPopupManager.IsInQueue("Del_Undo"))
        {
            Doozy.Engine.UI.UIPopupManager.HideCurrentVisiblePopup(true);
            Doozy.Engine.UI.UIPopupManager.RemoveFromQueue("Del_Undo", true);
        }

        Doozy.Engine.UI.UIPopupManager.AddToQueue(Doozy.Engine.UI.UIPopupManager.GetPopup("Del_Undo"), true);

    }
    /// <summary>
    /// Hands the row's ID and name to PosOptions and places the popup 50 px below the press. The
    /// pivot flips when the press is low: a press at y 300 gives pos 250, and 250-50=200 is less
    /// than 270, so the pivot is at the bottom and the popup grows upward. A press at y 500 gives a
    /// top pivot. The height then animates from 0 to 270 over 0.3 s.
    /// </summary>
    private void OptionsClick(int p_index)
    {
        m_list[p_index].GetComponent<ContentFavoriteKopfHolder>().Button.GetComponent<SwipeToDelete>().ReinitAll();
        PosOptions.GetComponent<PosOptions>().FavoriteKopfID = m_list[p_index].GetComponent<ContentFavoriteKopfHolder>().getID();
        PosOptions.GetComponent<PosOptions>().FavoriteKopfBez = m_list[p_index].GetComponent<ContentFavoriteKopfHolder>().getBez();
        float offset = 50f;
        float pos = m_mouseDownPosition.y - offset;
        if (pos - offset < m_popup_size)
        {
            PosOptions.GetComponent<RectTransform>().DOPivotY(0, 0);
        }
        else
        {
            PosOptions.GetComponent<RectTransform>().DOPivotY(1, 0);
        }
        // X is fixed at half the safe-area width minus 50, and only Y follows the press.
        PosOptions.transform.position = new Vector3(Screen.safeArea.width / 2 - 50, pos, m_mouseDownPosition.z);
        PosOptions.GetComponent<RectTransform>().sizeDelta = new Vector2(PosOptions.GetComponent<RectTransform>().sizeDelta.x, 0);
        PosOptions.SetActive(true);
        PosOptionsOverlay.SetActive(true);
        PosOptions.GetComponent<RectTransform>().DOSizeDelta(new Vector2(PosOptions.GetComponent<RectTransform>().sizeDelta.x, m_popup_size), .3f, false);
    }
    public void addNewFavoriteClick()
    {
        // Clears the copy flag, so the name entered in the popup creates a plain new record.
        DALSALINConstant.BestFavoriteKopie = false;
        Doozy.Engine.UI.UIPopupManager.GetPopup("NewFavorite").Show(false);
    }

    /// <summary>
    /// Sets the mode, which shows or hides the sort and add buttons and sets the title and label
    /// wording. It then swaps views and queries with the same m_typ-KompId-KompTyp prefix that
    /// createKopf uses for IDs.
    /// </summary>
    public void showFavorite(string p_typ)
    {
        m_typ = p_typ;
        if(m_typ == "FBEST")
        {
            Title.text = "Festbestellung";
            FavoriteSortButton.gameObject.SetActive(false);
            AddNewFavorite.gameObject.SetActive(false);
        }
        else
        {
            Title.text = "Favoritenliste";
            FavoriteSortButton.gameObject.SetActive(true);
            AddNewFavorite.gameObject.SetActive(true);
            Lab_info.text = Lab_info.text.Replace("Festbestellungen", "Favoritenlisten");
        }
        ViewManager.Instance.HauptMenuView.Hide(false);
        ViewManager.Instance.FavoriteKopfView.Show(false);
        DbManager.Instance.getAllFFKopf(m_typ + "-" + DALSALINConstant.CurrentUser.ConnectKompId.ToString() + "-" + DALSALINConstant.CurrentUser.ConnectKompTyp);
    }
    public void ZuruekClick()
    {
        // Always leaves sort mode and commits the queued deletions before returning to the main
        // menu.
        DALSALINConstant.DragContenList = null;
        DALSALINConstant.DragScrollRect = null;
        ScrollView.enabled = true;
        FavoriteSortButton.GetComponent<Image>().color = DALSALINConstant.AccentColor;
        disableOptions();
        Doozy.Engine.UI.UIPopupManager.ClearQueue(false);
        deleteFavoriteInDB();
        ViewManager.Instance.FavoriteKopfView.Hide(false);
        ViewManager.Instance.HauptMenuView.Show(false);
    }
}
