/*
 * Forgotten-password popup that checks the e-mail field before asking DbManager to send a new
 * password. It also plays the field's placeholder animations on select and deselect.
 */
using System;
using AdvancedInputFieldPlugin;
using Doozy.Engine.UI;
using UnityEngine;

public class PwdVergessen : MonoBehaviour
{
    public AdvancedInputField Email;
    public void LinkSendenClick()
    {
        // Only a minimal check: any non-empty text containing "@", such as "a@b", passes, while
        // "ab" shows the error message.
        if (!Utils.IsnullOrEmpty(Email.Text) && (Email.Text.Contains("@")))
        {
            DbManager.Instance.PasswortVergessen(Email.Text);
            Utils.ShowMeldung("E-Mail gesendet", "Wenn die hinterlegte E-Mail Adresse korrekt ist, wird eine  E-Mail mit einem neuen Passwort gesendet.");
            UIPopupManager.ClearQueue();
        }
        else
        {
            Utils.ShowMeldung("Falsche E-Mail", "Bitte zuerst eine korrekte E-Mail Adresse erfassen!");
        }
    }    
    
    public void showAnimation()
    {
        Email.GetComponent<Animator>().Play("email_placeholder");
    }
    
    public void showAnimationDeselect()
    {
        // The return animation plays only when the field is empty, so typed text keeps the
        // placeholder moved away.
        if (Utils.IsnullOrEmpty(Email.Text))
        {
            Email.GetComponent<Animator>().Play("email_placeholder_return");
        }
    }
}
