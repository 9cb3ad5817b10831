/*
 * Shows the current user's name, contact e-mail and login id, and queues the password-change popup
 * on request.
 */
using Doozy.Engine.UI;
using TMPro;
using UnityEngine;

public class ContentUserInfo : MonoBehaviour
{
    public TMP_Text Name;
    public TMP_Text Email;
    public TMP_Text Login;
    /// <summary>
    /// Reads from DALSALINConstant.CurrentUser, which must be set before this runs.
    /// </summary>
    public void SetData()
    {
        Name.text = DALSALINConstant.CurrentUser.Bezeichnung;
        Email.text = DALSALINConstant.CurrentUser.KontaktEmail;
        Login.text = DALSALINConstant.CurrentUser.Id;
    }
    public void changePwdClick()
    {
        UIPopup popUp = UIPopupManager.GetPopup("Change_pwd");
        UIPopupManager.AddToQueue(popUp);
    }
}
