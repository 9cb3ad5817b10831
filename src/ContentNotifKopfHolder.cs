/*
 * Shows a notification's date and subject, with unread ones in bold.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ContentNotifKopfHolder : MonoBehaviour
{
    public TMP_Text Datum;
    public TMP_Text Betreff;
    public Button Button;
    public GameObject ContentPanel;
    private Notification m_notif;

    public void SetData(Notification p_notif)
    {
        m_notif = p_notif;
        // The stored date text goes through Utils.DateTimeParse and is shown in short date form.
        Datum.text = Utils.DateTimeParse(m_notif.Datum).ToShortDateString();
        Betreff.text = m_notif.Betreff;
        setGelesen(m_notif.KzGelesen);
    }

    /// <summary>
    /// Writes the flag into the stored notification, so SetData must run first; both texts turn
    /// bold when unread and normal when read.
    /// </summary>
    public void setGelesen(bool p_gelesen)
    {
        m_notif.KzGelesen = p_gelesen;
        if (!m_notif.KzGelesen)
        {
            Datum.fontStyle = FontStyles.Bold;
            Betreff.fontStyle = FontStyles.Bold;
        }
        else
        {
            Datum.fontStyle = FontStyles.Normal;
            Betreff.fontStyle = FontStyles.Normal;
        }
    }

    public Notification getNofif()
    {
        return m_notif;
    }
}
