using Doozy.Engine.UI;
using TMPro;
using UnityEngine;

/// <summary>
/// Shows one message or feedback of NotificationView.
/// </summary>
public class NotificationPosView : MonoBehaviour
{
    public static NotificationPosView Instance;

    public TMP_Text Datum;
    public TMP_Text Betreff;
    public TMP_Text Message;

    void Awake()
    {
        Instance = this;
    }

    void Update()
    {
        if (!UIPopup.AnyPopupVisible)
        {
            if (Input.GetKeyDown(KeyCode.Escape) && ViewManager.Instance.NotificationPosView.IsVisible)
            {
                zurueckClick();
            }
        }
    }

    /// <summary>
    /// A message (not a feedback) that was unread is marked read; NotificationView saves it on
    /// leaving because KzImport is false.
    /// </summary>
    public void showNotif(Notification p_notif, int p_index, bool p_feedbacks, bool p_feedbackZurApp)
    {
        Datum.text = Utils.DateTimeParse(p_notif.Datum).ToShortDateString();
        Betreff.text = p_notif.Betreff;
        Message.text = p_notif.Message;

        if (!p_feedbacks && !p_notif.KzGelesen)
        {
            NotificationView.Instance.setGelesen(p_index, true);
            p_notif.KzImport = false;
            DALSALINConstant.AnzahlUngelesenNotif -= 1;
        }

        ViewManager.Instance.NotificationPosView.Show(false);
        ViewManager.Instance.NotificationKopfView.Hide(false);
    }

    public void zurueckClick()
    {
        ViewManager.Instance.NotificationPosView.Hide(false);
        ViewManager.Instance.NotificationKopfView.Show(false);
    }
}
