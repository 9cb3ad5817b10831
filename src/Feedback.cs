/*
 * Collects a subject and a description, saves them as a Notification through DbManager and clears
 * the popup queue. Awake enlarges the form on tall screens, and the other handlers move the field
 * placeholders.
 */
using UnityEngine;
using UnityEngine.UI;
using Doozy.Engine.UI;
using TMPro;
using AdvancedInputFieldPlugin;
using System;
using DG.Tweening;

public class Feedback : MonoBehaviour{

    public AdvancedInputField Betreff;
    public AdvancedInputField Beschreibung;
    public TMP_Text Typ;
    public GameObject container;

    private void Awake(){
        // On screens whose safe area is at least 2000 high, the container height becomes that
        // height minus 800 at once (duration 0); 2200 gives 1400.
        if (Screen.safeArea.height >= 2000)
        {
            container.GetComponent<RectTransform>().DOSizeDelta(new Vector2(container.GetComponent<RectTransform>().sizeDelta.x, Screen.safeArea.height - 800), 0, false);
        }
    }
    public void SendenClick() {

        // Only the description is required; an empty subject is saved as it is.
        if (Utils.IsnullOrEmpty(this.Beschreibung.Text))
        {
            Utils.ShowMeldung("", "Bitte zuerst eine Beschreibung erfassen!", true);
            return;
        }

        Notification l_notif = new Notification();

        // Incremented before use, so the new notification takes the next number.
        DALSALINConstant.MaxNotifId++;

        // The ID joins Typ, KompId, KompTyp, the date string and the counter with hyphens, for
        // example "FB-12-K-<date>-7".
        l_notif.ID = this.Typ.text + "-" + DALSALINConstant.CurrentUser.ConnectKompId.ToString() + "-" + DALSALINConstant.CurrentUser.ConnectKompTyp + "-" +
                    Utils.ToDEShortDateSting(DateTime.Today)
                    + "-" + DALSALINConstant.MaxNotifId.ToString();
        l_notif.Typ = this.Typ.text;
        l_notif.Sequenz = DALSALINConstant.MaxNotifId;
        l_notif.KompID = DALSALINConstant.CurrentUser.ConnectKompId;
        l_notif.KompTyp = DALSALINConstant.CurrentUser.ConnectKompTyp;
        l_notif.Datum = Utils.ToDEShortDateSting(DateTime.Today);
        l_notif.Betreff = this.Betreff.Text;
        l_notif.Message = this.Beschreibung.Text;
        l_notif.KzGelesen = true;
        l_notif.KzGeloescht = false;
        l_notif.KzPush = true;
        l_notif.LA_Datum = Utils.ToDEShortDateSting(DateTime.Today);
        l_notif.KzImport = false;

        DbManager.Instance.SaveNotif(l_notif);

        // Clears all queued popups once the save call has been made.
        UIPopupManager.ClearQueue(true);
    }

    public void showBetreffAnimation()
    {
        this.Betreff.GetComponent<Animator>().Play("betreff_placeholder");
    }
    public void showBetreffAnimationDeselect()
    {
        if (Utils.IsnullOrEmpty(this.Betreff.Text))
        {
            this.Betreff.GetComponent<Animator>().Play("betreff_placeholder_return");
        }
    }

    public void showBeschreibungAnimation()
    {
        this.Beschreibung.GetComponent<Animator>().Play("beschreibung_placeholder");
    }
    public void showBeschreibungAnimationDeselect()
    {
        if (Utils.IsnullOrEmpty(this.Beschreibung.Text))
        {
            this.Beschreibung.GetComponent<Animator>().Play("beschreibung_placeholder_return");
        }
    }
}
