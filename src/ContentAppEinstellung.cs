/*
 * Settings panel with two mutually exclusive login options, saved login and biometric login,
 * stored in PlayerPrefs as "1" or "0" under Save_login and Bio_login. SetData loads both flags and
 * their check marks. Each click handler toggles one flag, and switching one on clears the other in
 * both storage and UI. Start hides the biometric row.
 */
using DG.Tweening;
using UnityEngine;

public class ContentAppEinstellung : MonoBehaviour
{
    public GameObject AnldungChecked;
    public GameObject BioObject;
    public GameObject BioChecked;


    bool m_save_login;
    bool m_bio_login;
    private void Start()
    {
        disableBio();
    }

    private void disableBio()
    {
        // The zero-duration tween sets the height to 158 at once, keeping the width.
        GetComponent<RectTransform>().DOSizeDelta(new Vector2(GetComponent<RectTransform>().sizeDelta.x, 158), 0);
        BioObject.SetActive(false);
    }

    public void SetData()
    {
        // A missing key counts as "0", so on first run both options show as unchecked.
        if(PlayerPrefs.GetString("Save_login","0") == "0")
        {
            AnldungChecked.SetActive(false);
            m_save_login = false;
        }
        else
        {
            AnldungChecked.SetActive(true);
            m_save_login = true;
        }

        if (PlayerPrefs.GetString("Bio_login", "0") == "0")
        {
            BioChecked.SetActive(false);
            m_bio_login = false;
        }
        else
        {
            BioChecked.SetActive(true);
            m_bio_login = true;
        }
    }

    public void AnmeldungButtonClick()
    {
        // Relies on m_save_login having been loaded by SetData; without it the flag starts false,
        // so the first click turns the option on.
        m_save_login = !m_save_login;

        AnldungChecked.SetActive(m_save_login);

        if (m_save_login)
        {
            PlayerPrefs.SetString("Save_login", "1");
            PlayerPrefs.SetString("Bio_login", "0");
            BioChecked.SetActive(false);
            m_bio_login = false;
        }
        else
        {
            PlayerPrefs.SetString("Save_login", "0");
        }

    }


    public void BioButtonClick()
    {
        m_bio_login = !m_bio_login;

        BioChecked.SetActive(m_bio_login);

        if (m_bio_login)
        {
            PlayerPrefs.SetString("Save_login", "0");
            PlayerPrefs.SetString("Bio_login", "1");
            AnldungChecked.SetActive(false);
            m_save_login = false;
        }
        else
        {
            PlayerPrefs.SetString("Bio_login", "0");
        }

    }
}
