/*
 * Theme selector with three choices, Dark, Light and Auto, each marked by its own indicator image.
 * SetData reads the saved choice from the PlayerPrefs key "Theme" and keeps the ThemeManager. That
 * must happen before ButtonClick, because every branch passes the manager to Utils.changeTheme.
 * Both entry points go through setData, which applies the theme and shows one indicator.
 */
using DG.Tweening;

using Doozy.Engine;
using Doozy.Engine.Themes;
using UnityEngine;

public class ContentAnzeigeEinstellung : MonoBehaviour
{
    public GameObject Image_Dark;
    public GameObject Image_Light;
    public GameObject Image_Auto;

    public GameObject AutoObject;

    string m_theme;

    ThemeManager m_manager;
    // Start is called before the first frame update
    public void Start()
    {
        AutoObject.SetActive(false);
        // A duration of 0 makes the tween set the height to 240 at once while keeping the current
        // width.
        GetComponent<RectTransform>().DOSizeDelta(new Vector2(GetComponent<RectTransform>().sizeDelta.x, 240), 0);
    }

    public void SetData(ThemeManager p_themeManager)
    {
        m_theme = PlayerPrefs.GetString("Theme");
        m_manager = p_themeManager;
        setData(m_theme);
    }

    public void ButtonClick(string p_theme)
    {
        setData(p_theme);
    }

    private void setData(string p_theme)
    {
        m_theme = p_theme;

        switch (m_theme)
        {
            case "Dark":
                {
                    Utils.changeTheme(m_manager, m_theme);
                    Image_Dark.SetActive(true);
                    Image_Light.SetActive(false);
                    Image_Auto.SetActive(false);
                    break;
                }
            case "Light":
                {
                    Utils.changeTheme(m_manager, m_theme);
                    Image_Dark.SetActive(false);
                    Image_Light.SetActive(true);
                    Image_Auto.SetActive(false);
                    break;
                }
            // Auto resolves to Dark or Light from the plugin check. Only this branch writes the
            // choice back to PlayerPrefs.
            case "Auto":
                {
                    if (DALSALINPlugin.IsDakModeSet())
                    {
                        Utils.changeTheme(m_manager, "Dark");
                    }
                    else
                    {
                        Utils.changeTheme(m_manager, "Light");
                    }

                    Image_Dark.SetActive(false);
                    Image_Light.SetActive(false);
                    Image_Auto.SetActive(true);
                    PlayerPrefs.SetString("Theme", "Auto");
                    break;
                }
            // Any other value leaves both the theme and the indicators unchanged.
            default:
                break;
        }

    }
}
