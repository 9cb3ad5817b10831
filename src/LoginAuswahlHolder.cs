/*
 * One selectable login row: shows user and description and keeps a password that is exposed but
 * not displayed.
 */
using TMPro;
using UnityEngine;
using Doozy.Engine.UI;
using UnityEngine.UI;

public class LoginAuswahlHolder : MonoBehaviour
{
    public TMP_Text User;
    public TMP_Text Bezeichnung;
    public Button Button;

    private string m_pwd;

    public void setData(string p_user, string p_bezeichnung, string p_pwd)
    {
        this.User.text = p_user;
        this.Bezeichnung.text = p_bezeichnung;
        this.m_pwd = p_pwd;
    }

    public string Pwd { get => m_pwd; }
    /// <summary>
    /// Read back from the label text, not from a separate field.
    /// </summary>
    public string UserLogin { get => this.User.text; }
}
