/*
 * Backs the options menu of a movement header, working with BewegungView.Instance for the current
 * header and date. The BeweID setter adapts the delete and reopen labels and the delete button to
 * the movement type (BEST, RET or ELIEF), and CanDelete decides whether deleting is allowed. Most
 * click handlers close the options first, then open the sort, favourite or order-time views, start
 * a delete confirmation, reopen the movement or open a help page in the browser.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Doozy.Engine.UI;
using TMPro;
using DG.Tweening;

public class KopfOptions : MonoBehaviour{

    public GameObject Favorite;
    public GameObject BestUhrzeit;
    public GameObject Delete_button;
    public GameObject Reopen_button;

    public TMP_Text Delete_Label;
    public TMP_Text ReOpen_Label;

    /// <summary>
    /// Movement type set through BeweID; empty until the setter runs.
    /// </summary>
    private string m_bewe_id = "";
    private string m_bewe_bez = "";
    private bool m_can_delete = true;
    public List<GameObject> HelpList;
    public List<string> HelpText;

    public void SortClick() {

        BewegungView.Instance.disableOptions();

        // The popup is handed to BeweSort before setData and Show, so BeweSort already holds it
        // when it is filled and displayed.
        UIPopup popup = UIPopupManager.GetPopup("BeweSort");
        BeweSort.Instance.Popup = popup;

        BeweSort.Instance.setData(DALSALINConstant.CurrentArtSort);

        popup.Show(false);
    }

    /// <summary>
    /// Write-only; when false, DeleteClick explains why deletion is refused instead of asking for
    /// confirmation.
    /// </summary>
    public bool CanDelete{
        set { 
            this.m_can_delete = value;
        }
    }

    public string BeweID {
        set
        {
            this.m_bewe_id = value;
            string l_befehl = "";
            // An unknown ID leaves the delete button unchanged and the label prefix empty, giving
            // " löschen".
            switch (this.m_bewe_id){
                case "BEST":
                    Delete_button.SetActive(true);
                    this.m_bewe_bez = "Bestellung";
                    l_befehl = "Bestellung";
                    break;
                case "RET":
                    this.m_bewe_bez = "Retouren";
                    l_befehl = "Retoure";
                    Delete_button.SetActive(true);
                    break;
                case "ELIEF":
                    this.m_bewe_bez = "Lieferavis";
                    l_befehl = "Lieferavis";
                    Delete_button.SetActive(false);
                    break;
            }
            Delete_Label.text = l_befehl + " löschen";
            // A Lieferavis is offered for editing again; the other types are offered for
            // reopening.
            if (this.m_bewe_id == "ELIEF")
            {
                ReOpen_Label.text = l_befehl + " erneut bearbeiten";
            }
            else {
                ReOpen_Label.text = l_befehl + " erneut öffnen";
            }
        }
    }

    public void setFavoriteVisible(bool p_visible) {
        this.Favorite.SetActive(p_visible);
    }

    public void setBestUhrzeitVisible(bool p_visible)
    {
        this.BestUhrzeit.SetActive(p_visible);
    }
    public void setReOpenVisible(bool p_visible){
        this.Reopen_button.SetActive(p_visible);
    }

    public void FavoriteClick() {
        BewegungView.Instance.disableOptions();
        if (BewegungView.Instance.GetBeweKopf() != null)
        {
            // Saves the current header and sets BestFavoriteKopie before the NewFavorite popup is
            // shown.
            BewegungView.Instance.AutoSave();
            DALSALINConstant.BestFavoriteKopie = true;
            UIPopupManager.GetPopup("NewFavorite").Show(false);
        }
        else {
            // BEST is matched as a substring, so any ID containing it qualifies; RET and ELIEF
            // must match exactly.
            if (m_bewe_id.IndexOf("BEST") > -1)
            {
                Utils.ShowMeldung("", string.Format("Kein Bestellung für den {0} vorhanden!", BewegungView.Instance.getDatum().ToShortDateString()), true);
            }else if (m_bewe_id == "RET")
            {
                Utils.ShowMeldung("", string.Format("Kein Retoure für den {0} vorhanden!", BewegungView.Instance.getDatum().ToShortDateString()), true);
            }else if (m_bewe_id == "ELIEF" )
            {
                Utils.ShowMeldung("", string.Format("Kein Lieferavis für den {0} vorhanden!", BewegungView.Instance.getDatum().ToShortDateString()), true);
            }
        }
    }

    /// <summary>
    /// Shows the order-time view; unlike the other handlers, it does not close the options first.
    /// </summary>
    public void BestellUhrzeitClick() {
        BestellUhrzeitView.Instance.Show(true);
    }

    public void DeleteClick()
    {
        BewegungView.Instance.disableOptions();
        if (BewegungView.Instance.GetBeweKopf() != null)
        {
            // An allowed delete saves first, sets the BeweDelete flag and asks for confirmation;
            // this method deletes nothing itself.
            if (this.m_can_delete)
            {
                BewegungView.Instance.AutoSave();
                DALSALINConstant.BeweDelete = true;
                Utils.AskMeldung("Löschen", string.Format("Wollen Sie die {0} wirklich löschen?", this.m_bewe_bez), "Ja", "Nein");
            }
            else
            {
                // The refusal text depends on status: a status other than InBearbeitung means
                // already released; still InBearbeitung means the order deadline has passed. An
                // ELIEF movement gets no message here.
                if (m_bewe_id == "BEST")
                {
                    if (BewegungView.Instance.GetBeweKopf().Status != (int)DALSALINConstant.BeweStatus.InBearbeitung){
                        Utils.ShowMeldung("Löschen der Bestellung nicht möglich!", "Die Bestellung ist schon freigegeben und kann daher nicht mehr gelöscht werden!", true);
                    }
                    else{
                        Utils.ShowMeldung("Löschen der Bestellung nicht möglich!", "Die Bestellung kann nicht gelöscht werden da die Bestellfrist abgelaufen ist!", true);
                    }
                }else if (m_bewe_id == "RET")
                {
                    if (BewegungView.Instance.GetBeweKopf().Status != (int)DALSALINConstant.BeweStatus.InBearbeitung)
                    {
                        Utils.ShowMeldung("Löschen der Retour nicht möglich!", "Die Retoure ist schon freigegeben und kann daher nicht mehr gelöscht werden!", true);
                    }
                    else{
                        Utils.ShowMeldung("Löschen der Retour nicht möglich!", "Die Retoure kann nicht mehr gelöscht werden!", true);
                    }
                }
            }
        }
        else
        {
            // With no header for the shown date, the message names that date in its short date
            // form.
            if (m_bewe_id.IndexOf("BEST") > -1)
            {
                Utils.ShowMeldung("", string.Format("Kein Bestellung für den {0} vorhanden!", BewegungView.Instance.getDatum().ToShortDateString()), true);
            }
            else if (m_bewe_id == "RET")
            {
                Utils.ShowMeldung("", string.Format("Kein Retoure für den {0} vorhanden!", BewegungView.Instance.getDatum().ToShortDateString()), true);
            }
            else if (m_bewe_id == "ELIEF")
            {
                Utils.ShowMeldung("", string.Format("Kein Lieferavis für den {0} vorhanden!", BewegungView.Instance.getDatum().ToShortDateString()), true);
            }
        }
    }

    public void reOpenBeweClick(){
        BewegungView.Instance.reOpenBewe();
    }

    public void HilfeClick() {
        BewegungView.Instance.disableOptions();
        // Opens the help page in the system browser after closing the options.
        Application.OpenURL("https://www.bakery-portal.example/orderhelp/");
    }

}
