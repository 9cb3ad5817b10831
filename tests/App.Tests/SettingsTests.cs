/*
 * Drives the app through scripted taps and checks what it shows and hands over, across the
 * settings sections and a resume from the background. Each test logs in and sends commands by view
 * and handler name through Do, then checks the text dump in Screen, the OpenURL entries in
 * Player.Log, PlayerPrefs, and the colour constants against the ThemeManager variants. The resume
 * test uses Requests to count calls in the shared ServerLog, and changes the server's store under
 * its Sync lock between focus changes.
 */
using System.Linq;
using Doozy.Engine.Themes;
using ServerStandIn;
using UnityEngine;
using UnityPlayer;
using Xunit;

namespace App.Tests
{
    /// <summary>J37–J39 (Einstellungen) and the reload when the app regains focus.</summary>
    public class SettingsTests : AppTest
    {
        /// <summary>
        /// Counts ServerLog entries of the form "&lt;function&gt;#…"; the '#' stops one function
        /// name from also counting another that merely starts with it.
        /// </summary>
        int Requests(string p_function) { lock (ServerLog) return ServerLog.Count(l => l.StartsWith(p_function + "#")); }

        [Fact]
        public void J37_account_and_contact_sections_open_close_and_hand_over_website_and_phone()
        {
            Login();
            // Category 0 is the account section; its name, mail and login fields must appear in
            // the dump.
            Do("tap MainMenuView.EinstellungClick", "tap EinstellungView.KategorieClick 0");
            string l_screen = Screen;
            Assert.Contains("Name: \"Café Sonnenschein\"", l_screen);
            Assert.Contains("Email: \"cafe.sonnenschein@example.com\"", l_screen);
            Assert.Contains("Login: \"baecker1\"", l_screen);

            // Opening category 3 must also close category 0, so the login line disappears while
            // the address lines appear.
            Do("tap EinstellungView.KategorieClick 3");
            l_screen = Screen;
            Assert.DoesNotContain("Login: \"baecker1\"", l_screen);
            Assert.Contains("Adresse1: \"Hauptstraße 12\"", l_screen);
            Assert.Contains("Adresse2: \"12345 Musterstadt\"", l_screen);
            Do("tap ContentZalnoVioKundeInfo.InternetClick", "tap ContentZalnoVioKundeInfo.callClick");
            // TakeLast(2) checks that the website and phone handovers are the two newest log
            // entries, in tap order.
            Assert.Equal(new[] { "OpenURL: https://www.baeckerei-muster.example", "OpenURL: tel://01234 567890" }, Player.Log.TakeLast(2));

            // C6: a section left open before the next login opens with the first tap.
            Do("tap EinstellungView.ZuruckClick", "tap MainMenuView.LogoutClick");
            Login();
            // After logout and a new login, a single tap on category 3 must open it, since the
            // phone line is visible right away.
            Do("tap MainMenuView.EinstellungClick", "tap EinstellungView.KategorieClick 3");
            Assert.Contains("Tel: \"01234 567890\"", Screen);
            // A second tap on the same category closes it again.
            Do("tap EinstellungView.KategorieClick 3");
            Assert.DoesNotContain("Tel:", Screen);
        }

        [Fact]
        public void J38_remember_login_and_theme_dark_light_auto_following_the_device()
        {
            Login();
            Do("tap MainMenuView.EinstellungClick", "tap EinstellungView.KategorieClick 1");
            // Remember-login starts unchecked; one tap sets the tick and stores "1" under
            // Save_login.
            Assert.DoesNotContain("AnldungChecked", Screen);
            Do("tap ContentAppEinstellung.AnmeldungButtonClick");
            Assert.Contains("AnldungChecked: \"✓\"", Screen);
            Assert.Equal("1", PlayerPrefs.GetString("Save_login"));
            // A new start fills in the remembered login; the password is not kept as plain text.
            Assert.NotEqual("Baecker2024", PlayerPrefs.GetString("Last_Login_pwd"));
            // BuildScene acts as a new start of the app; the login and password fields must come
            // back filled from PlayerPrefs.
            BuildScene();
            Assert.Contains("User: [input] \"baecker1\"", Screen);
            Assert.Contains("Pwd: [input] \"Baecker2024\"", Screen);
            Login();
            // Tapping the same button again clears the choice, so Save_login becomes "0".
            Do("tap MainMenuView.EinstellungClick", "tap EinstellungView.KategorieClick 1", "tap ContentAppEinstellung.AnmeldungButtonClick");
            Assert.Equal("0", PlayerPrefs.GetString("Save_login"));

            // Variant colour index 0 is compared with PrimaryColor, and Light index 5 with
            // PrimaryTextColor.
            ThemeManager l_theme = Player.Find<ThemeManager>();
            Do("tap EinstellungView.KategorieClick 2");
            Assert.Contains("Image_Light: \"✓\"", Screen);
            Do("tap ContentAnzeigeEinstellung.ButtonClick Dark");
            Assert.Contains("Image_Dark: \"✓\"", Screen);
            Assert.Equal("Dark", PlayerPrefs.GetString("Theme"));
            Assert.Equal(l_theme.GetVariant("Dark").Colors[0], DALSALINConstant.PrimaryColor);
            // The finally block resets DALSALINPlugin.DarkMode even when an assertion fails, so
            // the device dark mode set here does not leak into later tests.
            try
            {
                // With the device in dark mode, an explicit Light choice must still apply the
                // Light colours.
                Do("darkmode on", "tap ContentAnzeigeEinstellung.ButtonClick Light");
                Assert.Equal(l_theme.GetVariant("Light").Colors[5], DALSALINConstant.PrimaryTextColor);
                // Auto with the device dark must apply the Dark primary colour at once.
                Do("tap ContentAnzeigeEinstellung.ButtonClick Auto");
                Assert.Equal("Auto", PlayerPrefs.GetString("Theme"));
                Assert.Equal(l_theme.GetVariant("Dark").Colors[0], DALSALINConstant.PrimaryColor);
                // Auto follows the device at the next login.
                Do("darkmode off", "tap EinstellungView.ZuruckClick", "tap MainMenuView.LogoutClick");
                Login();
                // The device was switched to light before this login, so Auto must now give the
                // Light primary colour and keep "Auto" stored.
                Assert.Equal(l_theme.GetVariant("Light").Colors[0], DALSALINConstant.PrimaryColor);
                Assert.Equal("Auto", PlayerPrefs.GetString("Theme"));
            }
            finally { DALSALINPlugin.DarkMode = false; }
        }

        [Fact]
        public void J39_info_and_about_rows_open_their_text_and_links_and_show_the_version()
        {
            Login();
            // Category 6 lists the info rows; all four labels must be in the dump.
            Do("tap MainMenuView.EinstellungClick", "tap EinstellungView.KategorieClick 6");
            string l_screen = Screen;
            foreach (string l_row in new[] { "Hinweise zur Datenschutzverordnung", "Impressum", "AGB", "Lieferzeiten" })
                Assert.Contains("Bezeichnung: \"" + l_row + "\"", l_screen);
            // Holder #1 is the second row and must open the Impressum text.
            Do("tap ContentUberAppHolder#1.Click");
            Assert.Contains("Title: \"Impressum\"", Screen);
            // The two taps on EinstellungPosView, with "link 1" between them, must hand over the
            // website and then the mail link as the two newest log entries.
            Do("tap EinstellungPosView.Click", "link 1", "tap EinstellungPosView.Click");
            Assert.Equal(new[] { "OpenURL: https://www.baeckerei-muster.example", "OpenURL: mailto:bestellung@baeckerei-muster.example" }, Player.Log.TakeLast(2));
            Do("key Escape");

            // Opening category 7 must replace the info rows with the about rows.
            Do("tap EinstellungView.KategorieClick 7");
            l_screen = Screen;
            Assert.DoesNotContain("Bezeichnung: \"Impressum\"", l_screen);
            foreach (string l_row in new[] { "Hersteller", "Version", "Support", "Feedback zur App", "Feedback zur App Historie" })
                Assert.Contains("Bezeichnung: \"" + l_row + "\"", l_screen);
            Do("tap ContentUberAppHolder#0.Click");
            // Holder #0 must show the version text built from Scene.AppVersion.
            Assert.Contains("App Version:" + Scene.AppVersion, Screen);
        }

        [Fact]
        public void Resume_reloads_everything_only_when_the_master_data_date_changed()
        {
            Login();
            // A resume with an unchanged import date must query the date once, load no articles
            // again and stay on the settings view.
            Do("tap MainMenuView.EinstellungClick", "focus off", "focus on");
            Assert.Equal(1, Requests("getLastImportStammdatenDatum"));
            Assert.Equal(1, Requests("getAllArtikel"));
            Assert.Contains("== view EinstellungView ==", Screen);

            // The store is changed only while its Sync lock is held.
            lock (Server.Store.Sync)
            {
                // A new lastImportDatum on the first supplier is what a resume compares against.
                Store.Set(Server.Store.Suppliers[0], "lastImportDatum", Day(0) + " 09:30:00");
                Store.Set(Server.Store.Suppliers[0], "Bezeichnung", "Bäckerei Muster & Sohn");
            }
            Do("focus off", "focus on");
            // The changed date causes one more getAllArtikel call, and the new supplier name must
            // be shown.
            Assert.Equal(2, Requests("getAllArtikel"));
            Assert.Contains("MandantName: \"Bäckerei Muster & Sohn\"", Screen);
            // The new date is now the known one.
            Do("focus off", "focus on");
            // A resume right after must not reload again, because the new date has been adopted.
            Assert.Equal(2, Requests("getAllArtikel"));
        }
    }
}
