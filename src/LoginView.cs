using System.Collections.Generic;
using System.IO;
using AdvancedInputFieldPlugin;
using Doozy.Engine.UI;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// Login screen: user and password, the saved logins, the forgotten password and the connection
/// setting.
/// </summary>
public class LoginView : MonoBehaviour
{
    public static LoginView Instance;

    public AdvancedInputField User;
    public AdvancedInputField Pwd;

    /// <summary>
    /// Visible while the stored server address is in use.
    /// </summary>
    public GameObject OtherImage;

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        string l_datei = Path.Combine(Application.persistentDataPath, Utils.LoginDatei);
        if (File.Exists(l_datei))
        {
            DALSALINConstant.AlleLocalLogin = JsonConvert.DeserializeObject<List<LocalLogin>>(File.ReadAllText(l_datei));
        }
        else
        {
            DALSALINConstant.AlleLocalLogin = new List<LocalLogin>();
        }

        if (PlayerPrefs.GetString("Save_login", "0") == "1")
        {
            string l_pwd = PlayerPrefs.GetString("Last_Login_pwd", "");
            try
            {
                l_pwd = Utils.Decrypt(l_pwd);
            }
            catch (System.Exception)
            {
                // Empty, or kept as plain text before it was stored encrypted; the next login
                // stores it encrypted.
            }
            setLoginInfo(PlayerPrefs.GetString("Last_Login", ""), l_pwd);
        }
        refreshOtherImage();
    }

    void Update()
    {
        if (DALSALINConstant.refreshLoginOtherImage)
        {
            refreshOtherImage();
            DALSALINConstant.refreshLoginOtherImage = false;
        }
    }

    public void LoginClick()
    {
        DbManager.Instance.ConnectUser(User.Text, Pwd.Text);
    }

    public void LoginAuswahlClick()
    {
        UIPopupManager.AddToQueue(UIPopupManager.GetPopup("LoginAuswahl"));
    }

    public void PwdVergessenClick()
    {
        UIPopupManager.AddToQueue(UIPopupManager.GetPopup("PwdVergessen"));
    }

    public void VerbindungClick()
    {
        UIPopupManager.AddToQueue(UIPopupManager.GetPopup("Verbindung"));
    }

    /// <summary>
    /// Switches the stored server address on or off.
    /// </summary>
    public void ServerAdressClick()
    {
        if (PlayerPrefs.GetInt("use_server_adress", 0) == 1)
        {
            PlayerPrefs.SetInt("use_server_adress", 0);
        }
        else
        {
            PlayerPrefs.SetInt("use_server_adress", 1);
        }
        DbManager.Instance.setConnectionAdress();
        refreshOtherImage();
    }

    public void setLoginInfo(string p_user, string p_pwd)
    {
        User.Text = p_user;
        Pwd.Text = p_pwd;
    }

    public void clearFields()
    {
        User.Text = "";
        Pwd.Text = "";
    }

    private void refreshOtherImage()
    {
        // Same condition as DbManager.setConnectionAdress.
        OtherImage.SetActive(PlayerPrefs.GetString("server_adress", "") != "" && PlayerPrefs.GetInt("use_server_adress", 0) == 1);
    }
}
