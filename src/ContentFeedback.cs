/*
 * Opens the Feedback popup with a title chosen by type: "BK" gets the app title and every other
 * type gets the bakery title. The type itself is passed as the second label. The history buttons
 * forward to NotificationView.
 */
using Doozy.Engine.UI;
using UnityEngine;


public class ContentFeedback : MonoBehaviour
{
    public void FeedBackClick(string p_typ)
    {
        string title = "Feedback an meine Bäckerei";
        if(p_typ == "BK")
        {
            title = "Feedback zur App";
        }

        UIPopup popup = UIPopupManager.GetPopup("Feedback");
        popup.Data.SetLabelsTexts(title, p_typ);
        UIPopupManager.AddToQueue(popup);
    }

    public void FeedBackHistorieClick()
    {
        NotificationView.Instance.OpenFeedBacksClick();
    }    
    
    public void FeedBackHistorieZurAppClick()
    {
        NotificationView.Instance.OpenFeedBacksZurAppClick();
    }
}
