/*
 * Opens a date picker popup and reports the chosen date. showPopup picks a popup variant by
 * safe-area width and initialises DatePickerCreator with a start date text; closePopup reads the
 * chosen date back, stores it and raises AfterCallLov with its short date string.
 */
using System;
using Doozy.Engine.UI;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using TMPro;

public class DatePickerController : MonoBehaviour
{

    private UIPopup popup;
    public DateTime? selectedDate;

    public UnityEvent<String> AfterCallLov = new UnityEvent<String>();
    /// <summary>
    /// Set in Awake, so the last instance awakened is the one reached through Instance.
    /// </summary>
    public static DatePickerController Instance;
    public Color ColorKeine;
    public Color ColorInBearbeitung;
    public Color ColorFreigegeben;
    public Color ColorAbgeholt;
    public Color ColorEingelesen;

    public void Awake()
    {
        Instance = this;

    }


    public void showPopup(string p_datum,string p_bewe_id)
    {
        // A safe-area width above 840 pixels selects the 120 variant, otherwise the 100 variant.
        if (Screen.safeArea.width > 840)
        {
            popup = UIPopup.GetPopup("DatePicker_120");
        }
        else
        {
            popup = UIPopup.GetPopup("DatePicker_100");
        }
        popup.HideOnBackButton = true;
        DatePickerCreator.Instance.init(this,p_datum, p_bewe_id);
        popup.Show();
    }
    public void showPopup(UIButton p_datumButton)
    {
        if (Screen.safeArea.width > 840)
        {
            popup = UIPopup.GetPopup("DatePicker_120");
        }
        else
        {
            popup = UIPopup.GetPopup("DatePicker_100");
        }
        popup.HideOnBackButton = true;
        // The button's label text is the initial date; null becomes empty and no second id is
        // passed.
        DatePickerCreator.Instance.init(this,p_datumButton.TextMeshProLabel.text == null ? "" : p_datumButton.TextMeshProLabel.text,"");
        popup.Show();
    }

    public DateTime? getSelectedDate()
    {
        return selectedDate;        
    }

    public void closePopup()
    {
        // Listeners get an empty string when no date is chosen; the popup is hidden only if this
        // controller opened one.
        selectedDate = DatePickerCreator.Instance.seledtedDate.getDatum();
        AfterCallLov.Invoke(selectedDate.HasValue ? selectedDate.Value.ToShortDateString() : "");
        if (popup != null)
        {
            popup.Hide();
        }
    }
}
