/*
 * Lists the locally stored logins, sorted by name, so one can be picked to fill the login form.
 * Start decrypts each stored user and password and builds one row per login; a row is selected by
 * a tap that barely moved, and swiping it or pressing its delete button removes the login from
 * DALSALINConstant.AlleLocalLogin and writes the list back with Utils.saveLoginJson. OKClick
 * passes the selected user and password to LoginView and clears the popup queue.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;
using System.Collections.Generic;
using Doozy.Engine.UI;
using System.Linq;

public class LoginAuswahl : MonoBehaviour
{
    public Transform ContentList;
    public GameObject ContentPrefab;

    private int m_mouse_toleranz = 5;
    private Vector3 m_mouseDownPosition;

    /// <summary>
    /// Rows in creation order; a row's m_index is its position here, and deleted rows stay in the
    /// list, hidden, so the indices stay valid.
    /// </summary>
    List<GameObject> m_list;
    int m_index;
    private int m_selected_index = -1;

    private void Start()
    {
        m_index = 0;
        m_list = new List<GameObject>();

        foreach (LocalLogin l_login in DALSALINConstant.AlleLocalLogin.OrderBy(x=> x.Name))
        {
            CreateContent(Utils.Decrypt(l_login.User), l_login.Name, Utils.Decrypt(l_login.Pwd));
        }

    }

    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            m_mouseDownPosition = Input.mousePosition;
        }
    }

    public void CreateContent(string p_id, string p_bez, string p_pwd)
    {
        GameObject l_content = Instantiate(this.ContentPrefab, this.ContentList);
        l_content.GetComponent<LoginAuswahlHolder>().setData(p_id, p_bez, p_pwd);
        l_content.GetComponent<LoginAuswahlHolder>().Button.AddEventListener2(m_index, l_content.GetComponent<LoginAuswahlHolder>().Button, ItemClicked);
        l_content.GetComponent<LoginAuswahlHolder>().Button.GetComponent<SwipeToDelete>().AddEventSwipeEndListener(m_index, OnEndDrag);
        l_content.GetComponent<LoginAuswahlHolder>().Button.GetComponent<SwipeToDelete>().DeleteButton.AddEventListener(m_index, deletePos);
        m_list.Add(l_content);
        m_index += 1;
    }

    /// <summary>
    /// Finishing a swipe deletes the login at once, the same as pressing the row's delete button.
    /// </summary>
    void OnEndDrag(int itemIndex)
    {
        deletePos(itemIndex);
    }

    void deletePos(int itemIndex)
    {
        // The row is hidden rather than destroyed, which keeps the later rows at their indices.
        m_list[itemIndex].GetComponent<LoginAuswahlHolder>().Button.gameObject.SetActive(false);
        m_list[itemIndex].GetComponent<LoginAuswahlHolder>().Button.GetComponent<SwipeToDelete>().ReinitAll();

        LocalLogin l_findLogin = null;
        // Stored users are encrypted, so the row's plain user name is encrypted again for the
        // comparison; only the first match is removed.
        foreach (LocalLogin l_login in DALSALINConstant.AlleLocalLogin.Where(x => x.User == Utils.Encrypt(m_list[itemIndex].GetComponent<LoginAuswahlHolder>().UserLogin)))
        {
            l_findLogin = l_login;
            break;
        }
        if (l_findLogin != null)
        {
            DALSALINConstant.AlleLocalLogin.Remove(l_findLogin);
            Utils.saveLoginJson();
        }
        // Clears the selection if the deleted row was the selected one, so OKClick cannot use it.
        if (m_selected_index == itemIndex)
        {
            m_selected_index = -1;
        }

        l_findLogin = null;
    }



    /// <summary>
    /// Same tap test as in FavoriteAuswahl: the press and click positions must lie within 5 pixels
    /// of each other on both axes.
    /// </summary>
    private bool isMouseOK(){
        bool l_return = false;

        if ((m_mouseDownPosition.x <= (Input.mousePosition.x + this.m_mouse_toleranz) &&
                                      m_mouseDownPosition.x >= (Input.mousePosition.x - this.m_mouse_toleranz)) &&
                                      (m_mouseDownPosition.y <= (Input.mousePosition.y + this.m_mouse_toleranz) &&
                                      m_mouseDownPosition.y >= (Input.mousePosition.y - this.m_mouse_toleranz))){
            l_return = true;
        }
        return l_return;
    }

    private void ItemClicked(int itemIndex, Button p_bt)
    {
        if (isMouseOK()){
            if (m_selected_index != -1)
            {
                // A swiped row keeps its swipe look; its colour is reset only when it has not been
                // swiped.
                if (!m_list[m_selected_index].GetComponent<LoginAuswahlHolder>().Button.GetComponent<SwipeToDelete>().HasSwipped())
                {
                    m_list[m_selected_index].GetComponent<LoginAuswahlHolder>().Button.GetComponent<SwipeToDelete>().Panel.GetComponent<Image>().color = DALSALINConstant.PopupColor;
                }
            }

            p_bt.GetComponent<SwipeToDelete>().Panel.GetComponent<Image>().color = DALSALINConstant.HoverPrimaryColor;
            m_selected_index = itemIndex;
        }
    }

    public void OKClick() {
        if (m_selected_index != -1)
        {
            LoginView.Instance.setLoginInfo(m_list[m_selected_index].GetComponent<LoginAuswahlHolder>().UserLogin, m_list[m_selected_index].GetComponent<LoginAuswahlHolder>().Pwd);
            UIPopupManager.ClearQueue(false);
        }
        else {
            Utils.ShowMeldung("", "Wählen Sie bitte zuerst eine Benutzername!", true);
        }

    }

}
