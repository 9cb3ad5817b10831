/*
 * Shows a scrollable list of notifications, or of feedbacks, built from a list handed in through
 * setBewePos, with free-text search, a read/unread filter, swipe-to-delete with a one-step undo,
 * and a toggle between read and unread. Each rebuild in refresh destroys the rows, rebuilds m_list
 * so that a row's index equals its position there, and recounts the unread total in
 * DALSALINConstant.AnzahlUngelesenNotif. Row callbacks (click, swipe, delete, options) receive
 * that index and change the Notification objects in place. Update watches the mouse, the shared
 * undo flag and Escape. On leaving the notification mode, ZurueckClick stamps and saves every
 * changed entry.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Linq;
using DG.Tweening;
using Doozy.Engine.UI;

public class NotificationView : MonoBehaviour {
    /// <summary>
    /// Set in Awake, so it holds whichever instance woke last.
    /// </summary>
    public static NotificationView Instance;

    public TMP_Text Title;
    public Transform ContentList;
    public GameObject ContentPrefab;
    public GameObject FilterPanel;
    public GameObject FilterPanelOverlay;
    public Button FilterButton;
    public TMP_Text Lab_Filter;
    public ScrollRect ScrollView;

    /// <summary>
    /// A deferred LINQ query over the list given to setBewePos, so it sorts again on every
    /// enumeration and reflects that list's contents at that time.
    /// </summary>
    private IOrderedEnumerable<Notification> m_listNotif;
    private Vector3 m_mouseDownPosition;
    /// <summary>
    /// Pixel tolerance per axis used by isMouseOK to tell a tap from a drag.
    /// </summary>
    private int m_mouse_toleranz = 5;
    /// <summary>
    /// Index into m_list of the last deleted row; -1 means nothing to undo.
    /// </summary>
    private int m_undo_index = -1;
    /// <summary>
    /// Row objects in creation order; the position matches the index bound to that row's listeners.
    /// </summary>
    private List<GameObject> m_list;
    private int m_index;
    private bool m_FilterPanel_visible;
    private string m_filter = "";
    private bool m_feedbacks;
    private bool m_feedback_zur_app;
    private string m_searchText = "";
    public AdvancedInputFieldPlugin.AdvancedInputField SearchField;

    void Awake()
    {
        Instance = this;
    }
    void Update()
    {
        // The press position is used both by isMouseOK and to place the filter panel.
        if (Input.GetMouseButtonDown(0))
        {
            m_mouseDownPosition = Input.mousePosition;
        }
        if (DALSALINConstant.DoBestPosDelUndo)
        {
            // Only the last deleted row can be restored, because deletePos overwrites this index.
            if (m_undo_index != -1)
            {
                DALSALINConstant.DoBestPosDelUndo = false;


                m_list[m_undo_index].GetComponent<ContentNotifKopfHolder>().ContentPanel.gameObject.SetActive(true);
                m_list[m_undo_index].GetComponent<ContentNotifKopfHolder>().getNofif().KzGeloescht = false;
                // deletePos subtracted unread rows from the count, so the undo adds them back.
                if (m_list[m_undo_index].GetComponent<ContentNotifKopfHolder>().getNofif().KzGelesen == false)
                {
                    DALSALINConstant.AnzahlUngelesenNotif += 1;
                }

                m_undo_index = -1;
			}
        }
        if (!UIPopup.AnyPopupVisible)
        {
            if (Input.GetKeyDown(KeyCode.Escape) && ViewManager.Instance.NotificationKopfView.IsVisible)
            {
                ZurueckClick();
            }


            ViewManager.doMouseWheel(ViewManager.Instance.NotificationKopfView, ScrollView, 0.01f);
        }
    }
    /// <summary>
    /// Clears rows and data before asking DbManager to load, and switches to notification mode with
    /// the filter button shown.
    /// </summary>
    public void OpenNotifClick()
    {
        ClearPos();
        disableOptions();
        Title.text = "Nachrichten";
        m_filter = "";
        Lab_Filter.text = "";
        m_feedbacks = false;
        FilterButton.gameObject.SetActive(true);

        ViewManager.Instance.NotificationKopfView.Show();
        ViewManager.Instance.HauptMenuView.Hide();
        DbManager.Instance.getNotification(true);
    }
    /// <summary>
    /// Feedback mode with the filter button hidden; m_feedback_zur_app is passed on to
    /// NotificationPosView when a row is opened.
    /// </summary>
    public void OpenFeedBacksClick()
    {
        ClearPos();
        disableOptions();
        m_filter = "";
        Lab_Filter.text = "";
        Title.text = "Feedbacks  an meine Bäckerei";
        m_feedbacks = true;
        m_feedback_zur_app = false;
        FilterButton.gameObject.SetActive(false);

        ViewManager.Instance.NotificationKopfView.Show();
        ViewManager.Instance.EinstellungView.Hide();
        DbManager.Instance.getNotification(true);
    }


    public void OpenFeedBacksZurAppClick()
    {
        ClearPos();
        disableOptions();
        m_filter = "";
        Lab_Filter.text = "";
        Title.text = "Feedbacks zur App";
        m_feedbacks = true;
        m_feedback_zur_app = true;
        FilterButton.gameObject.SetActive(false);

        ViewManager.Instance.NotificationKopfView.Show();
        ViewManager.Instance.EinstellungView.Hide();

        DbManager.Instance.getNotificationZurApp(true);
    }



    /// <summary>
    /// In notification mode, every non-imported entry gets today's date in LA_Datum and is saved in
    /// one batch; deletePos and OptionsClick clear KzImport, so entries changed here are among
    /// them. Feedback mode saves nothing and returns to the settings view instead of the main menu.
    /// </summary>
    public void ZurueckClick()
    {
        if (!m_feedbacks)
        {
            List<Notification> l_list = new List<Notification>();

            if (m_listNotif != null)
            {
                foreach (Notification l_notif in m_listNotif)
                {
                    if (!l_notif.KzImport)
                    {
                        // ToShortDateString follows the current culture's date format.
                        l_notif.LA_Datum = DateTime.Now.ToShortDateString();
                        l_list.Add(l_notif);
                    }
                }
            }

            MainMenuView.Instance.SetAnzahlNotif();

            if (l_list.Count > 0)
            {
                DbManager.Instance.SaveNotif(l_list);
            }


            disableOptions();
            ViewManager.Instance.NotificationKopfView.Hide();
            ViewManager.Instance.HauptMenuView.Show();
        }
        else
        {
            disableOptions();
            ViewManager.Instance.NotificationKopfView.Hide();
            ViewManager.Instance.EinstellungView.Show();
        }
            




    }
    /// <summary>
    /// Unity's Destroy takes effect at the end of the frame, so the old children are still present
    /// for the rest of this frame.
    /// </summary>
    public void ChildKiller()
    {
        foreach (Transform child in ContentList)
        {
            UnityEngine.Object.Destroy(child.gameObject);
        }
    }

    /// <summary>
    /// Starten der Suche, wird durch Event vom InputField aus aufgerufen.
    /// </summary>
    /// <param name="p_text">Freitextsuche durch den Anwender</param>
    public void searchNotif(string p_text)
    {
        m_searchText = p_text;
        refresh();
    }

    /// <summary>
    /// Clear der Suche, zeigt wieder die ursprüngliche Sicht
    /// </summary>
    public void clearSearch()
    {
        SearchField.Text = "";
        m_searchText = "";
        refresh();
    }

    /// <summary>
    /// Rebuilds every row from m_listNotif; indices restart at 0, so earlier indices no longer
    /// apply after a refresh.
    /// </summary>
    private void refresh()
    {
        ChildKiller();
        m_list = new List<GameObject>();
        m_index = 0;

        if (m_listNotif != null)
        {
            if (!m_feedbacks)
            {
                // The unread count is recomputed from scratch in the loop below, only in
                // notification mode.
                DALSALINConstant.AnzahlUngelesenNotif = 0;
            }

            foreach (Notification l_notif in m_listNotif)
            {
                bool l_ok = true;

                // Case-insensitive substring match on Betreff or Message; searching "brot" matches
                // a subject "Brotpreise". An empty search keeps every entry.
                if (!Utils.IsnullOrEmpty(m_searchText))
                {
                    l_ok = false;
                    if (l_notif.Betreff.ToLower().Contains(m_searchText.ToLower()) ||
                        l_notif.Message.ToLower().Contains(m_searchText.ToLower()))
                    {
                        l_ok = true;
                    }
                }


                // Messages outside the search still count as unread, and their numbers still
                // raise the highest one that a new feedback follows.
                if (l_ok || !m_feedbacks)
                {
                    if (!m_feedbacks)
                    {
                        if (!l_notif.KzGeloescht)
                        {
                            // Entries of type BB or BK are never listed in notification mode; they
                            // only raise MaxNotifId.
                            if (l_notif.Typ != "BB" && l_notif.Typ != "BK")
                            {
                                if (!l_notif.KzGelesen)
                                {
                                    DALSALINConstant.AnzahlUngelesenNotif += 1;
                                }

                                // The filter is compared case-insensitively: "" shows all,
                                // "UNGELESEN" only unread, "GELESEN" only read; any other value
                                // shows no rows while unread entries are still counted.
                                if (l_ok && (m_filter == "" || (m_filter.ToUpper() == "UNGELESEN" && l_notif.KzGelesen == false) ||
                                                      (m_filter.ToUpper() == "GELESEN" && l_notif.KzGelesen == true)))
                                    CreateContent(l_notif);
                            }
                            else
                            {
                                if (l_notif.Sequenz > DALSALINConstant.MaxNotifId)
                                {
                                    DALSALINConstant.MaxNotifId = l_notif.Sequenz;
                                }
                            }
                        }
                    }
                    else
                    {
                        // Feedback mode lists only non-deleted BB and BK entries that match the
                        // search and leaves the unread count alone.
                        if (!l_notif.KzGeloescht)
                        {
                            if (l_notif.Typ == "BB" || l_notif.Typ == "BK")
                            {
                                CreateContent(l_notif);
                            }
                        }
                    }
                }
            }
        }

        if (!m_feedbacks)
        {
            MainMenuView.Instance.SetAnzahlNotif();
        }

        // Removes a waiting popup queue once the list is built.
        if (UIPopupManager.IsInQueue("DBWait"))
        {
            UIPopupManager.ClearQueue();
        }
    }

    /// <summary>
    /// Sets the filter shown in Lab_Filter, rebuilds, then collapses the panel.
    /// </summary>
    public void FilterClick(string p_typ)
    {
        m_filter = p_typ;
        Lab_Filter.text = p_typ;

        refresh();
        disableOptions();
    }

    /// <summary>
    /// Sorts newest first by getDatum; a null or empty list clears the view instead of rebuilding
    /// it.
    /// </summary>
    public void setBewePos(List<Notification> p_notifs)
    {
        m_listNotif = null;

        if (p_notifs != null)
            m_listNotif = from x in p_notifs
                          orderby x.getDatum() descending
                          select x;

        if (p_notifs == null || p_notifs.Count == 0)
        {
            ClearPos();
        }
        else
        {
            refresh();
        }
    }

    /// <summary>
    /// Also clears the popup queue, which drops a pending undo popup.
    /// </summary>
    public void ClearPos()
    {
        ChildKiller();
        m_list = new List<GameObject>();
        m_listNotif = null;
        UIPopupManager.ClearQueue();
    }

    /// <summary>
    /// Shrinks the panel's height to 0 over 0.3 s; the visible flag and deactivation change only
    /// when the tween completes, so during that time the panel still counts as open.
    /// </summary>
    public void disableOptions()
    {
        FilterPanel.GetComponent<RectTransform>().DOSizeDelta(new Vector2(FilterPanel.GetComponent<RectTransform>().sizeDelta.x, 0f), 0.3f).SetEase(Ease.OutExpo).OnComplete(() =>
            {
                m_FilterPanel_visible = false;
                FilterPanel.SetActive(false);
                FilterPanelOverlay.SetActive(false);
            }
        );
    }

    /// <summary>
    /// Toggles the filter panel: closes it the same way as disableOptions, or opens it next to the
    /// last press.
    /// </summary>
    public void FilterClick()
    {
        if (m_FilterPanel_visible)
        {
            FilterPanel.GetComponent<RectTransform>().DOSizeDelta(new Vector2(FilterPanel.GetComponent<RectTransform>().sizeDelta.x, 0f), 0.3f).SetEase(Ease.OutExpo).OnComplete(() =>
                {
                    m_FilterPanel_visible = false;
                    FilterPanel.SetActive(false);
                    FilterPanelOverlay.SetActive(false);
                }
            );
        }
        else
        {
            //Ausgehend von der Y Position des Mausklicks das Filter Panel einblenden
            m_FilterPanel_visible = true;

            // Centres horizontally minus 50 and puts it 50 below the press: safe width 1080 and
            // press y 900 give (490, 850).
            FilterPanel.transform.position = new Vector3(Screen.safeArea.width / 2 - 50, m_mouseDownPosition.y - 50, m_mouseDownPosition.z);

            // Starts at height 0 and grows to 400 in 0.3 s, so it unfolds downward from the press.
            FilterPanel.GetComponent<RectTransform>().sizeDelta = new Vector2(FilterPanel.GetComponent<RectTransform>().sizeDelta.x, 0f);
            FilterPanel.SetActive(true);
            FilterPanelOverlay.SetActive(true);
            FilterPanel.GetComponent<RectTransform>().DOSizeDelta(new Vector2(FilterPanel.GetComponent<RectTransform>().sizeDelta.x, 400f), 0.3f);
        }
    }
    

    /// <summary>
    /// m_index is bound to every listener, so all callbacks of this row receive its position in
    /// m_list.
    /// </summary>
    private void CreateContent(Notification p_notif)
    {
        var Content = Instantiate(ContentPrefab, ContentList);
        Content.GetComponent<ContentNotifKopfHolder>().SetData(p_notif);
        Content.GetComponent<ContentNotifKopfHolder>().Button.AddEventListener(m_index, ItemClicked);

        Content.GetComponent<ContentNotifKopfHolder>().Button.GetComponent<SwipeToDelete>()
            .AddEventSwipeBeginListener(m_index, "", OnBeginDrag);
        
        Content.GetComponent<ContentNotifKopfHolder>().Button.GetComponent<SwipeToDelete>()
            .AddEventSwipeEndListener(m_index, OnEndDrag);
        
        Content.GetComponent<ContentNotifKopfHolder>().Button.GetComponent<SwipeToDelete>().DeleteButton.AddEventListener(m_index, deletePos);

        Content.GetComponent<ContentNotifKopfHolder>().Button.GetComponent<SwipeToDelete>().Button2.AddEventListener(m_index, OptionsClick);
      

        m_list.Add(Content);
        m_index += 1;
    }

    private void OnBeginDrag(int p_index, string p_tmp)
    {
        // Swiping is allowed only in notification mode; the second button is labelled with the
        // opposite of the current read state.
        if (!m_feedbacks)
        {
            disableOptions();
            m_list[p_index].GetComponent<ContentNotifKopfHolder>().Button.GetComponent<SwipeToDelete>().SwipeAllowed = true;

            if (m_list[p_index].GetComponent<ContentNotifKopfHolder>().getNofif().KzGelesen)
            {
                m_list[p_index].GetComponent<ContentNotifKopfHolder>().Button.GetComponent<SwipeToDelete>().Button2_Label.text = "Ungelesen";
            }
            else
            {
                m_list[p_index].GetComponent<ContentNotifKopfHolder>().Button.GetComponent<SwipeToDelete>().Button2_Label.text = "Gelesen";
            }
        }
        else
        {
            m_list[p_index].GetComponent<ContentNotifKopfHolder>().Button.GetComponent<SwipeToDelete>().SwipeAllowed = false;
        }
    }

    /// <summary>
    /// Finishing a swipe deletes the row directly, just like pressing its delete button.
    /// </summary>
    private void OnEndDrag(int p_index)
    {
        deletePos(p_index);
    }

    /// <summary>
    /// Marks the entry deleted and hides its panel without removing the row, so indices stay valid
    /// and undo can show it again. Clearing KzImport makes ZurueckClick save the change. Any undo
    /// popup already queued is replaced by a new one for this row.
    /// </summary>
    private void deletePos(int p_index)
    {
        if (m_list[p_index].GetComponent<ContentNotifKopfHolder>().getNofif().KzGelesen == false)
        {
            DALSALINConstant.AnzahlUngelesenNotif -= 1;
        }

        m_list[p_index].GetComponent<ContentNotifKopfHolder>().Button.GetComponent<SwipeToDelete>().ReinitAll();
        m_list[p_index].GetComponent<ContentNotifKopfHolder>().getNofif().KzGeloescht = true;
        m_list[p_index].GetComponent<ContentNotifKopfHolder>().getNofif().KzImport = false;
        m_list[p_index].GetComponent<ContentNotifKopfHolder>().ContentPanel.gameObject.SetActive(false);

        m_undo_index = p_index;
        if (UIPopupManager.IsInQueue("Del_Undo"))
        {
            UIPopupManager.HideCurrentVisiblePopup();
            UIPopupManager.RemoveFromQueue("Del_Undo");
        }

        UIPopupManager.AddToQueue(UIPopupManager.GetPopup("Del_Undo"));
    }

    /// <summary>
    /// Toggles read state and moves the unread count by one in the matching direction; clearing
    /// KzImport includes the entry in the save on exit.
    /// </summary>
    private void OptionsClick(int p_index)
    {
        if (m_list[p_index].GetComponent<ContentNotifKopfHolder>().getNofif().KzGelesen)
        {
            m_list[p_index].GetComponent<ContentNotifKopfHolder>().setGelesen(false);
            DALSALINConstant.AnzahlUngelesenNotif += 1;
        }
        else
        {
            m_list[p_index].GetComponent<ContentNotifKopfHolder>().setGelesen(true);
            DALSALINConstant.AnzahlUngelesenNotif -= 1;
        }

        m_list[p_index].GetComponent<ContentNotifKopfHolder>().getNofif().KzImport = false;
        m_list[p_index].GetComponent<ContentNotifKopfHolder>().Button.GetComponent<SwipeToDelete>().ReinitAll();
    }

    /// <summary>
    /// Changes only the row's read state; the unread count is left to the caller.
    /// </summary>
    public void setGelesen(int p_index, bool p_value)
    {
        m_list[p_index].GetComponent<ContentNotifKopfHolder>().setGelesen(p_value);
    }

    /// <summary>
    /// Opens the entry only for a real tap: the pointer stayed within tolerance and the row was not
    /// swiped.
    /// </summary>
    public void ItemClicked(int p_index)
    {
        disableOptions();

        if (isMouseOK() && !m_list[p_index].GetComponent<ContentNotifKopfHolder>().
                       Button.GetComponent<SwipeToDelete>().HasSwipped())
        {
            NotificationPosView.Instance.showNotif(m_list[p_index].GetComponent<ContentNotifKopfHolder>().getNofif(), p_index, m_feedbacks, m_feedback_zur_app);
        }
    }

    /// <summary>
    /// Both axes must stay within 5 px of the press: a press at (100,200) with a release at
    /// (104,196) passes, while a release at (106,200) fails.
    /// </summary>
    bool isMouseOK()
    {
        bool l_ok = false;

        if (m_mouseDownPosition.x <= Input.mousePosition.x + m_mouse_toleranz &&
            m_mouseDownPosition.x >= Input.mousePosition.x - m_mouse_toleranz &&

            m_mouseDownPosition.y <= Input.mousePosition.y + m_mouse_toleranz &&
            m_mouseDownPosition.y >= Input.mousePosition.y - m_mouse_toleranz)
        {
            l_ok = true;
        }

        return l_ok;
    }
}
