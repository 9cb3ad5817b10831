using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Doozy.Engine.Themes;
using Doozy.Engine.UI;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// Shared helpers of the screens. Numbers and dates are shown and read in German form (de-DE),
/// whatever the culture of the device.
/// </summary>
public static class Utils
{
    /// <summary>
    /// File under Application.persistentDataPath that holds the saved logins; LoginView reads it.
    /// </summary>
    public const string LoginDatei = "local_login.json";

    private static readonly CultureInfo m_de = new CultureInfo("de-DE");
    private static readonly string[] m_datumFormate = { "dd.MM.yyyy", "dd.MM.yyyy HH:mm", "dd.MM.yyyy HH:mm:ss" };
    private static readonly DateTime m_leerDatum = new DateTime(1900, 1, 1);

    // Fixed key of the saved logins; the same text must always give the same cipher text.
    private static readonly byte[] m_key = Encoding.UTF8.GetBytes("BackBest-LocalLogin-Schluessel-1");
    private static readonly byte[] m_iv = Encoding.UTF8.GetBytes("BackBest-IV-0001");

    /// <summary>
    /// Reads a German number ("1.234,5"); empty, null or unreadable text gives 0. A point after the
    /// last comma that is not followed by a group of three digits is the decimal point of the
    /// device's own format ("2.90"), which QuickInput reads back.
    /// </summary>
    public static decimal DecimalParse(string p_text)
    {
        decimal l_wert;
        int l_punkt = p_text == null ? -1 : p_text.LastIndexOf('.');
        int l_komma = p_text == null ? -1 : p_text.LastIndexOf(',');
        bool l_dezimalPunkt = l_punkt > l_komma && (l_komma >= 0 || p_text.Length - l_punkt != 4);
        if (decimal.TryParse(p_text, NumberStyles.Number, l_dezimalPunkt ? CultureInfo.InvariantCulture : m_de, out l_wert))
        {
            return l_wert;
        }
        return 0;
    }

    public static decimal DecimalParse(decimal? p_wert)
    {
        return p_wert ?? 0;
    }

    public static double DoubleParse(decimal p_wert)
    {
        return (double)p_wert;
    }

    public static int IntParse(string p_text)
    {
        int l_wert;
        if (int.TryParse(p_text, NumberStyles.Integer, CultureInfo.InvariantCulture, out l_wert))
        {
            return l_wert;
        }
        return 0;
    }

    public static int IntParse(int p_wert)
    {
        return p_wert;
    }

    public static bool IsnullOrEmpty(string p_text)
    {
        return string.IsNullOrEmpty(p_text);
    }

    /// <summary>
    /// Whole numbers without decimals (0 gives "0"), others as MengeFormat, both in de-DE with
    /// group separators; DecimalParse reads the result back.
    /// </summary>
    public static string FormatNumber(decimal? p_wert)
    {
        decimal l_wert = DecimalParse(p_wert);
        if (l_wert == decimal.Floor(l_wert))
        {
            return l_wert.ToString("N0", m_de);
        }
        return l_wert.ToString(DALSALINConstant.MengeFormat, m_de);
    }

    public static string FormatNumber(string p_text)
    {
        return FormatNumber(DecimalParse(p_text));
    }

    public static string StringParse(int p_wert)
    {
        return p_wert.ToString();
    }

    public static string StringParse(string p_text)
    {
        return p_text ?? "";
    }

    public static string StringParse(decimal? p_wert)
    {
        if (p_wert == null)
        {
            return "";
        }
        return p_wert.Value.ToString(m_de);
    }

    /// <summary>
    /// Reads dd.MM.yyyy (with or without time) and what the running culture writes; empty or
    /// unreadable text gives 01.01.1900.
    /// </summary>
    public static DateTime DateTimeParse(string p_text)
    {
        DateTime l_datum;
        if (DateTime.TryParseExact(p_text, m_datumFormate, m_de, DateTimeStyles.None, out l_datum))
        {
            return l_datum;
        }
        if (DateTime.TryParse(p_text, CultureInfo.CurrentCulture, DateTimeStyles.None, out l_datum))
        {
            return l_datum;
        }
        return m_leerDatum;
    }

    public static DateTime DateTimeParse(DateTime? p_datum)
    {
        return p_datum ?? m_leerDatum;
    }

    public static string ToDEShortDateSting(DateTime p_datum)
    {
        return p_datum.ToString("dd.MM.yyyy", m_de);
    }

    public static string getTagBez(DayOfWeek p_tag)
    {
        switch (p_tag)
        {
            case DayOfWeek.Monday:
                return Meldung.MONTAG;
            case DayOfWeek.Tuesday:
                return Meldung.DIENSTAG;
            case DayOfWeek.Wednesday:
                return Meldung.MITTWOCH;
            case DayOfWeek.Thursday:
                return Meldung.DONNERSTAG;
            case DayOfWeek.Friday:
                return Meldung.FREITAG;
            case DayOfWeek.Saturday:
                return Meldung.SAMSTAG;
            default:
                return Meldung.SONNTAG;
        }
    }

    public static string getTagKurzBez(DayOfWeek p_tag)
    {
        switch (p_tag)
        {
            case DayOfWeek.Monday:
                return Meldung.MONTAG2;
            case DayOfWeek.Tuesday:
                return Meldung.DIENSTAG2;
            case DayOfWeek.Wednesday:
                return Meldung.MITTWOCH2;
            case DayOfWeek.Thursday:
                return Meldung.DONNERSTAG2;
            case DayOfWeek.Friday:
                return Meldung.FREITAG2;
            case DayOfWeek.Saturday:
                return Meldung.SAMSTAG2;
            default:
                return Meldung.SONNTAG2;
        }
    }

    /// <summary>
    /// Message with one "OK" button. The answer sets CurrentMeldButton to 1.
    /// </summary>
    public static void ShowMeldung(string p_title, string p_text, bool p_hideOnBack = true)
    {
        UIPopup l_popup = UIPopupManager.GetPopup("Meldung");
        l_popup.Data.SetLabelsTexts(p_title, p_text);
        l_popup.Data.SetButtonsLabels("OK");
        l_popup.Data.SetButtonsCallbacks(() => meldungButtonClick(l_popup, 1));
        l_popup.Data.Buttons[1].gameObject.SetActive(false);
        l_popup.HideOnBackButton = p_hideOnBack;
        DALSALINConstant.MeldungHideOnBackButton = p_hideOnBack;
        DALSALINConstant.MeldungIsVisible = true;
        l_popup.Show();
    }

    /// <summary>
    /// Question with two buttons. CurrentMeldButton is 0 until it is answered, then 1 for the first
    /// button (p_ja) and 2 for the second (p_nein). Back does not close it: MeldungPopup would
    /// answer the back button with 1, the first button.
    /// </summary>
    public static void AskMeldung(string p_title, string p_text, string p_ja, string p_nein)
    {
        UIPopup l_popup = UIPopupManager.GetPopup("Meldung");
        l_popup.Data.SetLabelsTexts(p_title, p_text);
        l_popup.Data.SetButtonsLabels(p_ja, p_nein);
        l_popup.Data.SetButtonsCallbacks(() => meldungButtonClick(l_popup, 1), () => meldungButtonClick(l_popup, 2));
        l_popup.HideOnBackButton = false;
        DALSALINConstant.MeldungHideOnBackButton = false;
        DALSALINConstant.CurrentMeldButton = 0;
        DALSALINConstant.MeldungIsVisible = true;
        l_popup.Show();
    }

    private static void meldungButtonClick(UIPopup p_popup, int p_button)
    {
        DALSALINConstant.CurrentMeldButton = p_button;
        DALSALINConstant.MeldungIsVisible = false;
        p_popup.Hide();
    }

    /// <summary>
    /// Short notice that hides itself after two seconds.
    /// </summary>
    public static void ShowQuickInfo(string p_text)
    {
        UIPopup l_popup = UIPopupManager.GetPopup("QuickInfo");
        l_popup.Data.SetLabelsTexts(p_text);
        l_popup.AutoHideAfterShow = true;
        l_popup.AutoHideAfterShowDelay = 2f;
        l_popup.Show();
    }

    /// <summary>
    /// Queues the wait popup; the answer handlers close it with ClearQueue.
    /// </summary>
    public static void showWait()
    {
        UIPopupManager.AddToQueue(UIPopupManager.GetPopup("DBWait"));
    }

    public static string Encrypt(string p_text)
    {
        using (Aes l_aes = Aes.Create())
        {
            byte[] l_daten = Encoding.UTF8.GetBytes(p_text);
            ICryptoTransform l_transform = l_aes.CreateEncryptor(m_key, m_iv);
            return Convert.ToBase64String(l_transform.TransformFinalBlock(l_daten, 0, l_daten.Length));
        }
    }

    public static string Decrypt(string p_text)
    {
        using (Aes l_aes = Aes.Create())
        {
            byte[] l_daten = Convert.FromBase64String(p_text);
            ICryptoTransform l_transform = l_aes.CreateDecryptor(m_key, m_iv);
            return Encoding.UTF8.GetString(l_transform.TransformFinalBlock(l_daten, 0, l_daten.Length));
        }
    }

    /// <summary>
    /// Activates the variant ("Dark"/"Light"), stores it as PlayerPrefs "Theme" and takes its
    /// colours 0..6 into the colour statics of DALSALINConstant.
    /// </summary>
    public static void changeTheme(ThemeManager p_manager, string p_theme)
    {
        p_manager.ActivateVariant(p_theme);
        PlayerPrefs.SetString("Theme", p_theme);
        List<Color> l_colors = p_manager.ActiveVariant.Colors;
        DALSALINConstant.PrimaryColor = l_colors[0];
        DALSALINConstant.HoverPrimaryColor = l_colors[1];
        DALSALINConstant.AccentColor = l_colors[2];
        DALSALINConstant.SecondaryColor = l_colors[3];
        DALSALINConstant.PopupColor = l_colors[4];
        DALSALINConstant.PrimaryTextColor = l_colors[5];
        DALSALINConstant.PrimaryButtonColor = l_colors[6];
    }

    /// <summary>
    /// Writes the supplier's colours ("#RRGGBB") into the variant named by Theme at ThemeIndex.
    /// Returns false when no list was given.
    /// </summary>
    public static bool changeThemeColor(ThemeManager p_manager, List<LayoutColor> p_colors)
    {
        if (p_colors == null)
        {
            return false;
        }
        foreach (LayoutColor l_layoutColor in p_colors)
        {
            Color l_color;
            if (ColorUtility.TryParseHtmlString(l_layoutColor.ThemeColor, out l_color))
            {
                p_manager.GetVariant(l_layoutColor.Theme).Colors[l_layoutColor.ThemeIndex] = l_color;
            }
        }
        return true;
    }

    public static void saveLoginJson()
    {
        File.WriteAllText(Path.Combine(Application.persistentDataPath, LoginDatei), JsonConvert.SerializeObject(DALSALINConstant.AlleLocalLogin));
    }

    /// <summary>
    /// An order (BEST) can no longer be changed on its last order day once the day's maximum order
    /// time has passed. Other types are not locked here.
    /// </summary>
    public static bool checkMaxBestellUhrzeit(DateTime p_bestellLimit, DateTime p_datum, string p_beweId)
    {
        if (p_beweId == "BEST" && p_bestellLimit == DateTime.Today)
        {
            if (new TimeSpan(DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second) > DALSALINConstant.CurrentKunde.getMaxBestellUhrzeit(p_datum))
            {
                return false;
            }
        }
        return true;
    }
}
