/*
 * Connection-settings popup that loads a saved server address into its field on start. After a
 * password check, it stores the entered address in PlayerPrefs.
 */
using AdvancedInputFieldPlugin;
using Doozy.Engine.UI;
using UnityEngine;

public class Verbindung : MonoBehaviour
{
    public AdvancedInputField password;
    public AdvancedInputField connectionString;

    void Start()
    {
        // A saved empty address leaves the field's initial text untouched.
        if (PlayerPrefs.GetString("server_adress", "") != "")
        {
            connectionString.Text = PlayerPrefs.GetString("server_adress", "");
        }
    }

    public void okClick()
    {
        if(password.Text == "<ADMIN_PASSWORD>")
        {
            // Both branches reset use_server_adress to 0 and call setServerAdress with an empty
            // string. Only the stored address differs, and it is empty when the field is empty.
            if (connectionString.Text != "")
            {
                PlayerPrefs.SetString("server_adress", connectionString.Text);
                PlayerPrefs.SetInt("use_server_adress", 0);
                DbManager.Instance.setServerAdress("");
            }
            else
            {
                PlayerPrefs.SetString("server_adress", "");
                PlayerPrefs.SetInt("use_server_adress", 0);
                DbManager.Instance.setServerAdress("");
            }
            DALSALINConstant.refreshLoginOtherImage = true;

            UIPopupManager.ClearQueue();
        }
        else {
            Utils.ShowMeldung("", "Der Passwort ist inkorrekt!");
        }
    }

}
