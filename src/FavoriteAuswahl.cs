/*
 * Lists favourite order headers for the current user and lets one be picked so its positions can
 * be copied. showFavorite sets a shared flag and asks DbManager for headers under a key built from
 * the user's KompId and KompTyp; refresh takes a header list, clears that flag, builds one row per
 * header sorted by Sequenz and closes the DBWait popup. A row is selected only by a tap that
 * barely moved, and KopieClick loads the positions of the selected header.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using UnityEngine.EventSystems;
using TMPro;
using System.Collections.Generic;
using Doozy.Engine.UI;
using System.Linq;

public class FavoriteAuswahl : MonoBehaviour
{
    public static FavoriteAuswahl Instance;
    public Transform ContentList;
    public GameObject ContentPrefab;
    public List<FFMengeKopf> m_listKopf;
    public ScrollRect ScrollView;

    /// <summary>
    /// Index into m_list of the highlighted row, or -1 when none is selected.
    /// </summary>
    private int m_selected_index = -1;
    private List<GameObject> m_list;
    int m_index;
    /// <summary>
    /// Maximum pointer travel in pixels, per axis, between press and click for the click to count
    /// as a tap.
    /// </summary>
    private int m_mouse_toleranz = 5;
    private Vector3 m_mouseDownPosition;

    public void Awake(){
        Instance = this;
    }

    /// <summary>
    /// Records where each press starts so isMouseOK can compare it with the position at click time.
    /// </summary>
    void Update(){
        if (Input.GetMouseButtonDown(0))
        {
            m_mouseDownPosition = Input.mousePosition;
        }
    }

    public void showFavorite() {
        DALSALINConstant.FavoriteAuswahl = true;
        // Key example: KompId 12 and KompTyp "K" request "FAV-12-K".
        DbManager.Instance.getAllFFKopf("FAV-" + DALSALINConstant.CurrentUser.ConnectKompId.ToString() + "-" + DALSALINConstant.CurrentUser.ConnectKompTyp);
    }

    public void ChildKiller()
    {
        // Destroy takes effect at the end of the frame, so the children still exist until then.
        m_index = 0;
        foreach (Transform child in this.ContentList)
        {
            GameObject.Destroy(child.gameObject);
        }
    }

    public void refresh(List<FFMengeKopf> p_listKopf)
    {
        DALSALINConstant.FavoriteAuswahl = false;

        this.m_listKopf = p_listKopf;

        if (this.m_listKopf != null && this.m_listKopf.Count > 0)
        {
            m_index = 0;
            m_list = new List<GameObject>();
            // Rows are created in Sequenz order, so each row's m_index matches its position in
            // m_list.
            foreach (FFMengeKopf l_kopf in this.m_listKopf.OrderBy(x => x.Sequenz)) {
                CreateContent(l_kopf.ID, l_kopf.Bezeichnung, l_kopf.Gesamtmenge, l_kopf.Sequenz);
            }
            this.ScrollView.verticalNormalizedPosition = 1;
        }

        // Runs even when the list is null or empty, so the wait popup is closed in every case.
        UIPopupManager.RemoveFromQueue("DBWait", false);
    }

    public void CreateContent(string p_id, string p_bez, decimal p_gesamtmenge, Int32 p_sequenz)
    {
        GameObject l_content = Instantiate(this.ContentPrefab, this.ContentList);
        l_content.GetComponent<ContentFavoriteKopfHolder>().SetData("FAV", p_id, p_bez, m_index, p_gesamtmenge, p_sequenz);
        l_content.GetComponent<ContentFavoriteKopfHolder>().Button.AddEventListener2(m_index, l_content.GetComponent<ContentFavoriteKopfHolder>().Button, ItemClicked);
        l_content.GetComponent<ContentFavoriteKopfHolder>().Button.GetComponent<SwipeToDelete>().SwipeAllowed = false;
        m_list.Add(l_content);
        m_index += 1;
    }


    /// <summary>
    /// Example with tolerance 5: press at (100, 200) and release at (104, 196) is a tap; release at
    /// (106, 200) counts as a drag and is ignored.
    /// </summary>
    private bool isMouseOK()
    {
        bool l_return = false;

        if ((m_mouseDownPosition.x <= (Input.mousePosition.x + this.m_mouse_toleranz) &&
                                      m_mouseDownPosition.x >= (Input.mousePosition.x - this.m_mouse_toleranz)) &&
                                      (m_mouseDownPosition.y <= (Input.mousePosition.y + this.m_mouse_toleranz) &&
                                      m_mouseDownPosition.y >= (Input.mousePosition.y - this.m_mouse_toleranz)))
        {
            l_return = true;
        }
        return l_return;
    }

    private void ItemClicked(int itemIndex, Button p_bt)
    {
        if (isMouseOK())
        {
            if (m_selected_index != -1)
            {
                // Resets the previously selected row to the plain popup colour before the new one
                // is highlighted.
                m_list[m_selected_index].GetComponent<ContentFavoriteKopfHolder>().Button.GetComponent<SwipeToDelete>().Panel.GetComponent<Image>().color = DALSALINConstant.PopupColor;
            }

            p_bt.GetComponent<SwipeToDelete>().Panel.GetComponent<Image>().color = DALSALINConstant.HoverPrimaryColor;
            m_selected_index = itemIndex;
        }
    }

    public void KopieClick() {
        if (m_selected_index != -1)
        {
            DALSALINConstant.FBesKopie = true;
            // Clears the popup queue, then requests the positions of the selected header by its
            // ID.
            UIPopupManager.ClearQueue(false);
            DbManager.Instance.getAllFFPos(m_list[m_selected_index].GetComponent<ContentFavoriteKopfHolder>().getID());
        }
        else {
            Utils.ShowMeldung("", "Wählen Sie bitte zuerst eine Favoritenliste!", true);
        }
    }

}
