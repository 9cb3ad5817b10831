/*
 * Holds one entry of the about or info list and acts on a click according to the type given in
 * SetData.
 */
using Doozy.Engine.UI;
using TMPro;
using UnityEngine;

public class ContentUberAppHolder : MonoBehaviour
{
    public TMP_Text Bezeichnung;

    int m_typ;
    private string m_detail;

    /// <summary>
    /// p_text becomes the visible label; p_detail is only kept for Click and Detail.
    /// </summary>
    public void SetData(int p_typ, string p_text, string p_detail)
    {
        Bezeichnung.text = p_text;
        m_typ = p_typ;
        m_detail = p_detail;
    }

    public void Click()
    {
        // Type 0 switches from the settings view to the settings detail view and passes the label
        // and stored detail.
        if (m_typ == 0)
        {
            ViewManager.Instance.EinstellungView.Hide(false);
            ViewManager.Instance.EinstellungView.Hide(false);
            ViewManager.Instance.EinstellungPosView.Show(false);
            EinstellungPosView.Instance.setData(Bezeichnung.text,m_detail);
        }
        else if (m_typ == 1)
        {
            // Type 1 hit-tests the mouse position against links in the label and opens the link id
            // as a URL; -1 means no link was hit.
            int linkIndex = TMP_TextUtilities.FindIntersectingLink(Bezeichnung, Input.mousePosition, null);
            if (linkIndex != -1)
            { // was a link clicked?
                TMP_LinkInfo linkInfo = Bezeichnung.textInfo.linkInfo[linkIndex];
                Application.OpenURL(linkInfo.GetLinkID());
            }
        }
        else if (m_typ == 2)
        {
            // Types 2 and 4 open the same "Feedback" popup, differing in title and second label
            // "BK" or "BB"; 3 and 5 open history views. Other values do nothing.
            string title = "Feedback zur App";
            UIPopup popUp = UIPopupManager.GetPopup("Feedback");
            popUp.Data.SetLabelsTexts(new string[] { title, "BK"});
            UIPopupManager.AddToQueue(popUp);
        }
        else if (m_typ == 3)
        {
            NotificationView.Instance.OpenFeedBacksZurAppClick();
        }
        else if (m_typ == 4)
        {
            string title = "Feedback an meine Bäckerei";
            UIPopup popUp = UIPopupManager.GetPopup("Feedback");
            popUp.Data.SetLabelsTexts(new string[] { title, "BB" });
            UIPopupManager.AddToQueue(popUp);
        }
        else if (m_typ == 5)
        {
            NotificationView.Instance.OpenFeedBacksClick();            
        }
    }

    public int Typ { get => m_typ; }

    public string Detail { get => m_detail; }
}
