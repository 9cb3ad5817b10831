/*
 * Lets the keyboard close a visible message popup: Enter or Return always does, Escape only when
 * MeldungHideOnBackButton is set.
 */
using UnityEngine;
using UnityEngine.UI;
using Doozy.Engine.UI;
using TMPro;

public class MeldungPopup : MonoBehaviour{
    
    void Start(){
        
    }

    void Update(){

        if (Input.GetKeyDown(KeyCode.KeypadEnter) || Input.GetKeyDown(KeyCode.Return))
        {
            // Clears the visible flag and records button 1 before hiding the last shown popup, so
            // further presses do nothing until the flag is set again.
            if (DALSALINConstant.MeldungIsVisible){
                DALSALINConstant.MeldungIsVisible = false;
                DALSALINConstant.CurrentMeldButton = 1;
                UIPopup l_Popup = UIPopup.LastShownPopup;
                if (l_Popup != null)
                {
                    l_Popup.Hide(false);
                }
            }
        }
        else if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (DALSALINConstant.MeldungIsVisible && DALSALINConstant.MeldungHideOnBackButton)
            {
                DALSALINConstant.MeldungIsVisible = false;
                DALSALINConstant.CurrentMeldButton = 1;
                UIPopup l_Popup = UIPopup.LastShownPopup;
                if (l_Popup != null)
                {
                    l_Popup.Hide(false);
                }
            }
        }
    }
}
