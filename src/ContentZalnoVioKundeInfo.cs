/*
 * Shows the current customer's contact data from DALSALINConstant.CurrentKunde and opens the shown
 * website or phone number through Application.OpenURL. SetData must run first, because both click
 * handlers read the displayed texts.
 */
using UnityEngine;
using TMPro;

public class ContentZalnoVioKundeInfo : MonoBehaviour
{
    public TMP_Text Name;
    public TMP_Text Adresse1;
    public TMP_Text Adresse2;
    public TMP_Text Internet;
    public TMP_Text Email;
    public TMP_Text Tel;

    public void SetData()
    {
        Name.text = DALSALINConstant.CurrentKunde.Bezeichnung;
        Adresse1.text = DALSALINConstant.CurrentKunde.Strasse;
        // Postal code and town share the second address line, separated by one space.
        Adresse2.text = DALSALINConstant.CurrentKunde.Plz + " " + DALSALINConstant.CurrentKunde.Ort;
        Internet.text = DALSALINConstant.CurrentKunde.Internet;
        Email.text = DALSALINConstant.CurrentKunde.Email;
        Tel.text = DALSALINConstant.CurrentKunde.Telefon;
    }

    public void InternetClick()
    {
        if(!Utils.IsnullOrEmpty(Internet.text))
        {
            Application.OpenURL(Internet.text);
        }
    }

    public void callClick()
    {
        if (!Utils.IsnullOrEmpty(Tel.text))
        {
            Application.OpenURL("tel://" + Tel.text);
        }
    }
}
