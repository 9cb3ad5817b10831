/*
 * Drives the main menu screen: it fills the screen from the shared static state of the current
 * customer and user, switches feature buttons and badge counters, and sizes the scroll area around
 * the welcome text and the customer logo. Each frame, Update polls that shared state to hand a
 * pending token to DbManager, warn about a scheduled server update, and quit the app once a
 * blocking message has been answered. ShowFirstTime runs the startup checks in order (version,
 * account and test period, privacy consent) and then hands over to DatenschutzEnd. setInfos relies
 * on the scroll height that Start records, and it starts the logo download that GetTexture uses to
 * lay out the panels.
 */
using UnityEngine;
using UnityEngine.UI;
using Doozy.Engine.Extensions;
using Doozy.Engine.Touchy;
using Doozy.Engine.UI;
using Doozy.Engine;
using TMPro;
using Doozy.Engine.Themes;
using System.Collections;
using Doozy.Engine.Utils.ColorModels;
using UnityEngine.Networking;
using System;

public class MainMenuView : MonoBehaviour
{
    public ThemeManager themeManager;

    public RawImage MandantBild;
    public GameObject Content, PanelSafeArea;
    public TMP_Text MandantName, Anzahl_text, WelcomeText, Anzahl_Best_text;
    public GameObject Anzahl_bild, Anzahl_Best_bild, Anzahl_ret_bild, Anzahl_elief_bild;
    public TMPro.TMP_Text Anzahl_ret_text, Anzahl_elief_text;
    public ScrollRect ScrollView;
    public GameObject PanelScroll;

    public Button RetourButton, FavoriteButton, FBestButton, EliefButton, BestButton, ArtInfoButton, LiefButton, InfoButton;
    public TMPro.TMP_Text RetourText, FavoriteText, FBestText, EliefText, BestText, ArtInfoText, LiefText, InfoText;

    public Image RetourImage, FavoriteImage, FBestImage, EliefImage, BestImage, ArtInfoImage, LiefImage, InfoImage;
    /// <summary>
    /// These fields are reused by TextureToTexture2D; setInfos creates the texture just before the
    /// logo download starts.
    /// </summary>
    private Texture2D m_textureToTexture2D;
    private RenderTexture m_currentRenderTextureToTexture2D;
    private RenderTexture m_renderTextureToTexture2D;
    public TextureFormat Image_Format = TextureFormat.RGB24;
    /// <summary>
    /// m_new_version and m_showQuitMeldung mark a blocking message after which Update quits.
    /// m_hasShowMeldung keeps the pre-update warning to a single showing. m_datenschutz stays true
    /// while the privacy view is open, so ShowFirstTime does not call DatenschutzEnd itself.
    /// </summary>
    private bool m_new_version, m_hasShowMeldung, m_showQuitMeldung, m_datenschutz;

    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so it only points at a live menu.
    /// </summary>
    public static MainMenuView Instance;
    /// <summary>
    /// Holds the scroll view height from before setInfos changes it, so the height can be restored
    /// when a welcome text is shown.
    /// </summary>
    public float m_initScrollHeight;

    void Awake()
    {
        Instance = this;
        Application.targetFrameRate = 60;
    }

    void OnDestroy()
    {
        Instance = null;
    }

    // Start is called before the first frame update
    void Start()
    {
        // This must run before setInfos, which either restores this value or adds 100 to the
        // current height.
        m_initScrollHeight = ScrollView.GetComponent<RectTransform>().sizeDelta.y;
    }

    // Update is called once per frame
    void Update()
    {
        // Before a blocking message is shown, CurrentMeldButton is reset to 0, so a nonzero value
        // means the user has answered it.
        if (m_new_version && DALSALINConstant.CurrentMeldButton != 0)
        {
            m_new_version = false;
            Application.Quit();
        }
        // Once login has finished (OnStart is false), the token is passed on a single time and
        // then cleared, so the next frames do not send it again.
        if (!Utils.IsnullOrEmpty(DALSALINConstant.CurrentToken) && DALSALINConstant.CurrentUser != null && !DbManager.Instance.OnStart)
        {
            DbManager.Instance.setGereat(DALSALINConstant.CurrentUser.Id, DALSALINConstant.CurrentToken);
            DALSALINConstant.CurrentToken = "";
        }

        if (!(DALSALINConstant.CurrentAppInfo == null || Utils.IsnullOrEmpty(DALSALINConstant.CurrentAppInfo.NextUpdate)))
        {
            // The warning window runs from 10 to 5 minutes before NextUpdate. For an update at
            // 14:00, the notice appears once between 13:50 and 13:55. Between 13:55 and 14:00
            // neither branch fires. From 14:00 until NextUpdateTime minutes later (14:15 for 15),
            // the blocking message is shown.
            if (Utils.DateTimeParse(DALSALINConstant.CurrentAppInfo.NextUpdate).AddMinutes(-10) <= System.DateTime.Now && Utils.DateTimeParse(DALSALINConstant.CurrentAppInfo.NextUpdate).AddMinutes(-5) >= System.DateTime.Now)
            {
                if (!m_hasShowMeldung)
                {
                    m_hasShowMeldung = true;
                    Utils.ShowMeldung("Der Server wird kurz Heute am " + Utils.DateTimeParse(DALSALINConstant.CurrentAppInfo.NextUpdate).ToShortTimeString() + " aktualisiert", "Die App kann dann einige Minuten nicht benutzt werden. ", true);
                }
            }
            else if (Utils.DateTimeParse(DALSALINConstant.CurrentAppInfo.NextUpdate) <= System.DateTime.Now)
            {
                if (Utils.DateTimeParse(DALSALINConstant.CurrentAppInfo.NextUpdate).AddMinutes(DALSALINConstant.CurrentAppInfo.NextUpdateTime) >= System.DateTime.Now && !m_showQuitMeldung)
                {

                    // The answer is reset first, so the quit check below waits for a reply to this
                    // new message.
                    DALSALINConstant.CurrentMeldButton = 0;
                    m_showQuitMeldung = true;
                    Utils.ShowMeldung("Der Server wird kurz jetzt aktualisiert", "Die App kann dann einige Minuten nicht benutzt werden. ", false);
                }
            }
        }

        // The same check also ends the app after the deactivation message from ShowFirstTime.
        if (m_showQuitMeldung && DALSALINConstant.CurrentMeldButton != 0)
        {
            Application.Quit();
            return;
        }

    }

    /// <summary>
    /// Fills the menu for the current customer and user. The theme is re-applied only when
    /// changeThemeColor returns true; the stored preference defaults to "Light".
    /// </summary>
    public void setInfos()
    {
        if (Utils.changeThemeColor(themeManager, DALSALINConstant.CurrentKunde.Colors))
        {
            string theme = PlayerPrefs.GetString("Theme", "Light");
            // "Auto" follows the device dark mode at this moment, and the stored preference stays
            // "Auto" rather than the resolved theme.
            if (theme == "Auto")
            {
                if (DALSALINPlugin.IsDakModeSet())
                    Utils.changeTheme(themeManager, "Dark");
                else
                    Utils.changeTheme(themeManager, "Light");
                PlayerPrefs.SetString("Theme", "Auto");
            }
            else
                Utils.changeTheme(themeManager, theme);
        }
        MandantName.text = DALSALINConstant.CurrentKunde.Bezeichnung;
        WelcomeText.text = DALSALINConstant.CurrentUser.WelcomeText;
        // Without a welcome text, the scroll view moves up to 0 and grows by 100 to fill the gap.
        // With a text, it sits 100 lower and takes back the height recorded in Start.
        if (Utils.IsnullOrEmpty(DALSALINConstant.CurrentUser.WelcomeText))
        {
            WelcomeText.gameObject.SetActive(false);
            ScrollView.GetComponent<RectTransform>().anchoredPosition = new Vector2(ScrollView.GetComponent<RectTransform>().anchoredPosition.x, 0);
            ScrollView.GetComponent<RectTransform>().sizeDelta = new Vector2(ScrollView.GetComponent<RectTransform>().sizeDelta.x, ScrollView.GetComponent<RectTransform>().sizeDelta.y + 100);
        }
        else
        {
            WelcomeText.gameObject.SetActive(true);
            ScrollView.GetComponent<RectTransform>().anchoredPosition = new Vector2(ScrollView.GetComponent<RectTransform>().anchoredPosition.x, -100);
            ScrollView.GetComponent<RectTransform>().sizeDelta = new Vector2(ScrollView.GetComponent<RectTransform>().sizeDelta.x, m_initScrollHeight);

        }
        // Only one of the two favourite buttons is ever visible, chosen by KzFavorite.
        if (DALSALINConstant.CurrentUser.KzFavorite)
        {
            FBestButton.gameObject.SetActive(false);
            FavoriteButton.gameObject.SetActive(true);
        }
        else
        {
            FavoriteButton.gameObject.SetActive(false);
            FBestButton.gameObject.SetActive(true);
        }
        if (!DALSALINConstant.CurrentUser.KzRetour)
            RetourButton.gameObject.SetActive(false);
        else
            RetourButton.gameObject.SetActive(true);
        if (!DALSALINConstant.CurrentUser.KzKorrektur)
            EliefButton.gameObject.SetActive(false);
        else
            EliefButton.gameObject.SetActive(true);

        // The download is started only when a logo name is set; otherwise the logo and layout stay
        // as they are.
        if (!Utils.IsnullOrEmpty(DALSALINConstant.CurrentKunde.Logo))
        {
            m_textureToTexture2D = new Texture2D(0, 0);
            StartCoroutine(GetTexture());
        }
    }
    public void ShowFirstTime()
    {
        ViewManager.Instance.HauptMenuView.Show(false);
        // The versions are compared part by part, so "2.1.0" is newer than "2.0.10"; one that
        // cannot be read is never newer. On a newer version no later check runs, and Update quits
        // once the message is answered.
        System.Version l_server, l_app;
        if (System.Version.TryParse(DALSALINConstant.CurrentAppInfo.CurrentVersion, out l_server) && System.Version.TryParse(Application.version, out l_app) && l_server > l_app)
        {
            m_new_version = true;
            DALSALINConstant.CurrentMeldButton = 0;
            Utils.ShowMeldung("Eine neue Version ist verfügbar.", "Bitte installieren Sie zuerst die neue Version.", false);
            return;
        }
        DbManager.Instance.getNotification(false);
        // An inactive account, or a test end date before today, blocks the app. An end date of
        // today still passes.
        if (!DALSALINConstant.CurrentUser.IstAktiv || (!Utils.IsnullOrEmpty(DALSALINConstant.CurrentKunde.EndTestDatum) && Utils.DateTimeParse(DALSALINConstant.CurrentKunde.EndTestDatum) < System.DateTime.Today))
        {
            m_showQuitMeldung = true;
            DALSALINConstant.CurrentMeldButton = 0;
            Utils.ShowMeldung("", "Die Funktionen sind derzeit deaktiviert.\nGrund könnte sein, dass ihr Nutzungskonto beim Lieferanten deaktiviert wurde oder der Testzeittraum abgelaufen ist.\nBitte wenden Sie sich an Ihren Lieferanten.", false);
        }


        // The privacy check is skipped when a blocking message is pending or another message is
        // already visible.
        if (!m_showQuitMeldung && !Utils.IsnullOrEmpty(DALSALINConstant.CurrentKunde.Datenschutz) && !m_showQuitMeldung && !DALSALINConstant.MeldungIsVisible)
        {
            // A missing customer privacy date counts as 30 days ago. A user without a date, or
            // with an older date than the customer's, has to confirm again.
            if (Utils.IsnullOrEmpty(DALSALINConstant.CurrentKunde.Datenschutz_datum))
                DALSALINConstant.CurrentKunde.Datenschutz_datum = System.DateTime.Today.AddDays(-30).ToShortDateString();
            if (Utils.IsnullOrEmpty(DALSALINConstant.CurrentUser.Datenschutz_datum) || Utils.DateTimeParse(DALSALINConstant.CurrentUser.Datenschutz_datum) < Utils.DateTimeParse(DALSALINConstant.CurrentKunde.Datenschutz_datum))
            {
                m_datenschutz = true;
                DatenschutzView.Instance.showView();
            }
            else ViewManager.Instance.DatenschutzView.Hide(true);
        }

        // When the privacy view was not opened, including after the deactivation message, the
        // follow-up steps run straight away.
        if (!m_datenschutz)
            DatenschutzEnd();


    }
    /// <summary>
    /// Runs the steps that come after the privacy check. A required password change takes
    /// precedence and returns early, so the update notice below is skipped in that case.
    /// </summary>
    public void DatenschutzEnd()
    {
        m_datenschutz = false;
        if (DALSALINConstant.CurrentUser.KZChangePassword)
        {
            ViewManager.Instance.HauptMenuView.Hide(true);
            UIPopupManager.GetPopup("Change_pwd").Show(false);
            ViewManager.Instance.HauptMenuView.Show(true);
            return;
        }

        // These returns mirror Update. Inside the 10-to-5 minute window, or once the update has
        // started, Update shows the message itself. Otherwise a non-blocking notice is shown only
        // when the update falls later today, which is checked by comparing short date strings.
        if (Utils.IsnullOrEmpty(DALSALINConstant.CurrentAppInfo.NextUpdate)) return;
        if ((Utils.DateTimeParse(DALSALINConstant.CurrentAppInfo.NextUpdate).AddMinutes(-10) <= System.DateTime.Now && Utils.DateTimeParse(DALSALINConstant.CurrentAppInfo.NextUpdate).AddMinutes(-5) >= System.DateTime.Now))
            return;
        if (Utils.DateTimeParse(DALSALINConstant.CurrentAppInfo.NextUpdate) <= System.DateTime.Now) return;
        if (Utils.DateTimeParse(DALSALINConstant.CurrentAppInfo.NextUpdate).ToShortDateString() == System.DateTime.Now.ToShortDateString())
            Utils.ShowMeldung("Der Server wird kurz Heute am " + Utils.DateTimeParse(DALSALINConstant.CurrentAppInfo.NextUpdate).ToShortTimeString() + " aktualisiert", "Die App kann dann einige Minuten nicht benutzt werden. ", true);

    }
    public void EinstellungClick()
    {

        EinstellungView.Instance.createContent();
        ViewManager.Instance.EinstellungView.Show(false);
        ViewManager.Instance.HauptMenuView.Hide(false);
    }

    public void LogoutClick()
    {
        // OnStart set to true stops Update from sending a token while no one is logged in.
        DbManager.Instance.OnStart = true;
        ViewManager.Instance.LoginView.Show(false);
        LoginView.Instance.clearFields();
        ViewManager.Instance.HauptMenuView.Hide(false);
    }
    public void SetAnzahlNotif()
    {
        // A count of 0 hides the badge; any other value, negative ones included, is shown as a
        // number.
        if (DALSALINConstant.AnzahlUngelesenNotif == 0)
        {
            Anzahl_bild.SetActive(false);
            return;
        }
        Anzahl_text.SetText(DALSALINConstant.AnzahlUngelesenNotif.ToString());
        Anzahl_bild.SetActive(true);
    }
    public void SetAnzahlBewe()
    {
        // Each of the three badges follows the same rule: hidden at 0, shown with the number
        // otherwise.
        if (DALSALINConstant.AnzahlOffeneBest == 0)
            Anzahl_Best_bild.SetActive(false);
        else
        {
            Anzahl_Best_text.SetText(DALSALINConstant.AnzahlOffeneBest.ToString());
            Anzahl_Best_bild.SetActive(true);
        }
        if (DALSALINConstant.AnzahlOffeneRet == 0)
            Anzahl_ret_bild.SetActive(false);
        else
        {
            Anzahl_ret_text.SetText(DALSALINConstant.AnzahlOffeneRet.ToString());
            Anzahl_ret_bild.SetActive(true);
        }
        if (DALSALINConstant.AnzahlOffeneElief == 0)
            Anzahl_elief_bild.SetActive(false);
        else
        {
            Anzahl_elief_text.SetText(DALSALINConstant.AnzahlOffeneElief.ToString());
            Anzahl_elief_bild.SetActive(true);
        }
    }
    /// <summary>
    /// Copies any texture into the one reused Texture2D. The texture is reinitialized only when its
    /// size or format differs; the source is then blitted into a temporary render texture and its
    /// pixels are read back. The previously active render texture is restored afterwards. Every
    /// call returns the same object, so the next call overwrites the earlier result.
    /// </summary>
    private Texture2D TextureToTexture2D(Texture texture)
    {
        if (m_textureToTexture2D.width != texture.width || m_textureToTexture2D.height != texture.height || m_textureToTexture2D.format != Image_Format)
        {
            m_textureToTexture2D.Reinitialize(texture.width, texture.height, Image_Format, false);
        }
        m_currentRenderTextureToTexture2D = RenderTexture.active;
        m_renderTextureToTexture2D = RenderTexture.GetTemporary(texture.width, texture.height);

        Graphics.Blit(texture, m_renderTextureToTexture2D);
        RenderTexture.active = m_renderTextureToTexture2D;
        m_textureToTexture2D.ReadPixels(new Rect(0, 0, m_renderTextureToTexture2D.width, m_renderTextureToTexture2D.height), 0, 0);
        m_textureToTexture2D.Apply();

        RenderTexture.active = m_currentRenderTextureToTexture2D;
        RenderTexture.ReleaseTemporary(m_renderTextureToTexture2D);

        return m_textureToTexture2D;
    }

    /// <summary>
    /// Scales by blitting into a new render texture of the target size and reading it back into a
    /// fresh texture in Image_Format.
    /// </summary>
    private Texture2D Resize(Texture2D texture2D, int targetX, int targetY)
    {
        RenderTexture rt = new RenderTexture(targetX, targetY, 24);
        RenderTexture.active = rt;
        Graphics.Blit(texture2D, rt);
        Texture2D result = new Texture2D(targetX, targetY, Image_Format, false);
        result.ReadPixels(new Rect(0, 0, targetX, targetY), 0, 0);
        result.Apply();
        return result;
    }
    IEnumerator GetTexture()
    {
        string port = "";
        // A port suffix is added only when BildPort parses to a nonzero number; for example, 8443
        // gives ":8443", while 0 leaves the default port.
        if (Utils.IntParse(DALSALINConstant.CurrentAppInfo.BildPort) != 0)
            port = ":" + DALSALINConstant.CurrentAppInfo.BildPort.ToString();
        using (UnityWebRequest uwr = UnityWebRequestTexture.GetTexture("https://images.example" + port + "/bbImages/" + DALSALINConstant.CurrentKundeID.ToString() + "/Mandant/" + DALSALINConstant.CurrentKunde.Logo))
        {
            // Suspends the coroutine until the request completes, and the using block disposes of
            // the request afterwards.
            yield return uwr.SendWebRequest();
            if (uwr.result == UnityWebRequest.Result.Success)
            {
                MandantBild.texture = DownloadHandlerTexture.GetContent(uwr);
                // The layout is adjusted only when both logo dimensions are known; otherwise the
                // image keeps its current size.
                if (DALSALINConstant.CurrentKunde.LogoWidth != 0 && DALSALINConstant.CurrentKunde.LogoHeight != 0)
                {
                    int logoWidth = DALSALINConstant.CurrentKunde.LogoWidth;
                    int logoHeight = DALSALINConstant.CurrentKunde.LogoHeight;
                    // A logo wider than the safe area is fitted to the panel width minus 120,
                    // keeping its aspect ratio. For example, 2000x1000 in a 1080-wide panel gives
                    // a width of 960, a ratio of 0.48 and a height of 480.
                    if (DALSALINConstant.CurrentKunde.LogoWidth > Screen.safeArea.width)
                    {
                        logoWidth = (int)(PanelSafeArea.GetComponent<RectTransform>().rect.width - 120);
                        float ratio = (float)logoWidth / DALSALINConstant.CurrentKunde.LogoWidth;
                        logoHeight = (int)(logoHeight * ratio);
                    }
                    // The height is capped at 700, with the width scaled by the same ratio; for
                    // example, 960x1400 becomes 480x700.
                    if (logoHeight > 700)
                    {
                        float ratio = 700f / logoHeight;
                        logoHeight = 700;
                        logoWidth = (int)(logoWidth * ratio);
                    }
                    MandantBild.GetComponent<RectTransform>().sizeDelta = new Vector2(logoWidth, logoHeight);
                    // The scroll panel starts 50 units below the logo's bottom edge and fills the
                    // remaining safe-area height, less a further 290.
                    PanelScroll.GetComponent<RectTransform>().anchoredPosition = new Vector2(PanelScroll.GetComponent<RectTransform>().anchoredPosition.x, MandantBild.GetComponent<RectTransform>().anchoredPosition.y - logoHeight - 50);
                    PanelScroll.GetComponent<RectTransform>().sizeDelta = new Vector2(PanelScroll.GetComponent<RectTransform>().sizeDelta.x, PanelSafeArea.GetComponent<RectTransform>().rect.height - logoHeight - 290);

                }
            }
            else if (uwr.result == UnityWebRequest.Result.ProtocolError || uwr.result == UnityWebRequest.Result.DataProcessingError || uwr.result == UnityWebRequest.Result.ConnectionError)
            {
                Debug.Log(uwr.error);
            }
        }
    }
}
