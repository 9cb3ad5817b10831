/*
 * Drives a change-password dialog: two password fields with show/hide toggles and placeholder
 * animations, plus two mutually exclusive checkboxes for saved login and biometric login. Start
 * loads both checkbox states from PlayerPrefs, and the click handlers change them only in memory.
 * OKButtonClick validates the entries, then writes both flags to PlayerPrefs, hides the last shown
 * popup and passes the new password to DbManager.
 */
using UnityEngine;
using UnityEngine.UI;
using Doozy.Engine.UI;
using TMPro;
using AdvancedInputFieldPlugin;
using System.Text;
using System.Linq;


public class ChangePwd : MonoBehaviour{

    public AdvancedInputField Pwd;
    public AdvancedInputField Pwd2;
    public Image SaveImage;
    public Image BioImage;
    public GameObject BioObject;

    /// <summary>
    /// In-memory checkbox states; the click handlers never leave both set, and the states reach
    /// PlayerPrefs only in OKButtonClick.
    /// </summary>
    private bool m_save_login = false;
    private bool m_bio_login = false;
    private string m_pwd;
    private string m_pwd2;
    void Start(){
        // A stored value of "1" means checked; a missing key falls back to "0", so on first start
        // both boxes show unchecked.
        m_save_login = UnityEngine.PlayerPrefs.GetString("Save_login", "0") == "1";
        if (m_save_login)
        {
            SaveImage.sprite = Resources.Load("checksquare", typeof(Sprite)) as Sprite;
        }
        else { 
            SaveImage.sprite = Resources.Load("square", typeof(Sprite)) as Sprite;
        }
        
        m_bio_login = UnityEngine.PlayerPrefs.GetString("Bio_login", "0") == "1";
        if (m_bio_login)
        {
            BioImage.sprite = Resources.Load("checksquare", typeof(Sprite)) as Sprite;
        }
        else { 
            BioImage.sprite = Resources.Load("square", typeof(Sprite)) as Sprite;
        }

        // Runs after the bio sprite is set, so the biometric state is still loaded even though its
        // row is hidden.
        disableBio();
    }

    private void disableBio() {
        BioObject.SetActive(false);
    }

    public void setPwdText(){
       m_pwd = this.Pwd.Text;
    }

    public void setPwd2Text(){
       m_pwd = this.Pwd2.Text;
    }

    /// <summary>
    /// Toggles Pwd between masked and plain entry; the button shows no_eye while the text is
    /// readable and eye while it is masked.
    /// </summary>
    public void showPwd(Button p_button)
    {
        if (Pwd.InputType == AdvancedInputFieldPlugin.InputType.Password)
        {
            Pwd.InputType = AdvancedInputFieldPlugin.InputType.Standard;
            p_button.image.sprite = Resources.Load("no_eye", typeof(Sprite)) as Sprite;

        }
        else {
            Pwd.InputType = AdvancedInputFieldPlugin.InputType.Password;
            p_button.image.sprite = Resources.Load("eye", typeof(Sprite)) as Sprite;
        }
    }

    public void showPwd2(Button p_button)
    {
        if (Pwd2.InputType == AdvancedInputFieldPlugin.InputType.Password)
        {
            Pwd2.InputType = AdvancedInputFieldPlugin.InputType.Standard;
            p_button.image.sprite = Resources.Load("no_eye", typeof(Sprite)) as Sprite;

        }
        else
        {
            Pwd2.InputType = AdvancedInputFieldPlugin.InputType.Password;
            p_button.image.sprite = Resources.Load("eye", typeof(Sprite)) as Sprite;
        }
    }

    public void showPwdAnimation()
    {
        this.Pwd.GetComponent<Animator>().Play("cpwd_placeholder");
    }
    /// <summary>
    /// Plays the return animation only when the field was left empty, so typed text keeps the
    /// placeholder out of its way.
    /// </summary>
    public void showPwdAnimationDeselect()
    {
        if (Utils.IsnullOrEmpty(this.Pwd.Text))
        {
            this.Pwd.GetComponent<Animator>().Play("cpwd_placeholder_return");
        }
    }

    public void showPwd2Animation()
    {
        this.Pwd2.GetComponent<Animator>().Play("cpwd2_placeholder");
    }
    public void showPwd2AnimationDeselect()
    {
        if (Utils.IsnullOrEmpty(this.Pwd2.Text))
        {
            this.Pwd2.GetComponent<Animator>().Play("cpwd2_placeholder_return");
        }
    }

    /// <summary>
    /// Checking save-login also clears biometric login and its sprite; unchecking save-login leaves
    /// biometric login as it is.
    /// </summary>
    public void AlsStdSpeichernClick() {
        m_save_login = !m_save_login ;
        if (m_save_login)
        {
            this.SaveImage.sprite = Resources.Load("checksquare", typeof(Sprite)) as Sprite;
            m_bio_login = false;
            this.BioImage.sprite = Resources.Load("square", typeof(Sprite)) as Sprite;
        }
        else
        {
            this.SaveImage.sprite = Resources.Load("square", typeof(Sprite)) as Sprite;
        }
    }

    /// <summary>
    /// Mirror of AlsStdSpeichernClick: checking biometric login clears save-login, unchecking
    /// changes nothing else.
    /// </summary>
    public void BioClick() {
        m_bio_login = !m_bio_login;
        if (m_bio_login)
        {
            this.BioImage.sprite = Resources.Load("checksquare", typeof(Sprite)) as Sprite;
            m_save_login = false;
            this.SaveImage.sprite = Resources.Load("square", typeof(Sprite)) as Sprite;
        }
        else
        {
            this.BioImage.sprite = Resources.Load("square", typeof(Sprite)) as Sprite;
        }
    }

    /// <summary>
    /// Checks run in order and stop at the first failure: empty Pwd, mismatch with Pwd2, then
    /// strength.
    /// </summary>
    public void OKButtonClick() {

        if (Utils.IsnullOrEmpty(this.Pwd.Text))
        {
            Utils.ShowMeldung("Passwort ändern", "Das Kennwort muss mindestens einen Großbuchstaben, eine Zahl und mindestens 8 Zeichen enthalten.", true);
            return;
        }

        if (this.Pwd.Text != this.Pwd2.Text)
        {
            Utils.ShowMeldung("Passwort ändern", "Die Bestätigung für das neue Kennwort ist gescheitert", true);
            return;
        }

        // Needs at least 8 characters, one uppercase letter and one digit. Example: "abcdefg1"
        // fails for lack of an uppercase letter, "Abcdefg1" passes; char.IsUpper also counts
        // letters such as Ä.
        if (this.Pwd.Text.Length < 8 || !this.Pwd.Text.Any(char.IsUpper) || !this.Pwd.Text.Any(char.IsDigit)) {
            Utils.ShowMeldung("Passwort ändern", "Das Kennwort muss mindestens einen Großbuchstaben, eine Zahl und mindestens 8 Zeichen enthalten.", true);
            return;
        }

        // Both flags are stored only after all checks pass, and before the password request is
        // sent.
        if (m_save_login)
        {
            UnityEngine.PlayerPrefs.SetString("Save_login", "1");
        }
        else {
            UnityEngine.PlayerPrefs.SetString("Save_login", "0");
        }

        if (m_bio_login)
        {
            UnityEngine.PlayerPrefs.SetString("Bio_login", "1");
        }
        else
        {
            UnityEngine.PlayerPrefs.SetString("Bio_login", "0");
        }

        // Closes whatever popup was shown last before the change request is started.
        UIPopup l_Popup = UIPopup.LastShownPopup;
        if (l_Popup != null)
        {
            l_Popup.Hide(false);
        }

        DbManager.Instance.changePwd(this.Pwd.Text);
    }

}
