/*
 * Drives the app through typed-input commands against the in-process test server and checks the
 * account journeys by the screen text, the last popup, the saved login file, PlayerPrefs and the
 * server's stored records. Change and UserField write and read those records under the store's
 * lock, so a test can set a supplier or user field before a login and afterwards check what the
 * app sent back. LoginAs only types and taps, unlike the base Login, so it uses whatever
 * connection setting the test has stored and leaves any notice open for the test to answer.
 * BuildScene inside a test is a restart: the files and settings stay, and the screen starts anew.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using ServerStandIn;
using UnityEngine;
using Xunit;

namespace App.Tests
{
    /// <summary>
    /// J2–J7: saved logins, forgotten password, connection, privacy consent, password change,
    /// logout; the notices at login that stop or warn.
    /// </summary>
    public class AccountTests : AppTest
    {
        /// <summary>
        /// Sets one field on the first record of the chosen server list whose p_key field, read as
        /// a string, equals p_id; First throws if there is no such record, which fails the test.
        /// The change stays in the store for the rest of the test.
        /// </summary>
        void Change(Func<Store, List<JObject>> p_list, string p_key, string p_id, string p_field, JToken p_value)
        {
            lock (Server.Store.Sync) p_list(Server.Store).First(o => (string)o[p_key] == p_id)[p_field] = p_value;
        }

        /// <summary>
        /// Reads a field of the user record with the given Id as a string, for example
        /// Datenschutz_datum or Pwd.
        /// </summary>
        string UserField(string p_id, string p_field) { return (string)Stored(s => s.Users, u => (string)u["Id"] == p_id)[p_field]; }

        void LoginAs(string p_user, string p_pwd)
        {
            Do("type LoginView.User " + p_user, "type LoginView.Pwd " + p_pwd, "tap LoginView.LoginClick");
        }

        [Fact]
        public void J2_saved_logins_are_listed_at_the_next_start_picked_and_removed()
        {
            // baecker1 logs in and out, then inaktiv4 logs in and its notice is answered, which
            // leaves two saved logins for the list below.
            Login();
            Do("tap MainMenuView.LogoutClick");
            Login("inaktiv4", "Inaktiv2024");
            Do("press OK");
            // The file is read as raw text: neither the user name nor the password appears in it
            // in plain form, although the list below shows both.
            string l_datei = Path.Combine(Application.persistentDataPath, Utils.LoginDatei);
            Assert.DoesNotContain("baecker1", File.ReadAllText(l_datei));
            Assert.DoesNotContain("Baecker2024", File.ReadAllText(l_datei));

            // A restart, in which the login file written above stays in the data folder.
            BuildScene();
            Do("tap LoginView.LoginAuswahlClick");
            string l_screen = Screen;
            Assert.Contains("User: \"baecker1\"", l_screen);
            Assert.True(l_screen.IndexOf("Café Sonnenschein") < l_screen.IndexOf("Hofladen Linde"));
            Do("tap LoginAuswahl.OKClick");
            Assert.Equal("popup Meldung: Wählen Sie bitte zuerst eine Benutzername!", LastPopup);
            // Closes the message, picks row 0 and confirms with OK; the login fields then hold
            // that row's user and password.
            Do("press OK", "click LoginAuswahlHolder#0.Button", "press OK");
            Assert.Contains("User: [input] \"baecker1\"", Screen);
            Assert.Contains("Pwd: [input] \"Baecker2024\"", Screen);

            // The delete button of a half-swiped row, then a full swipe.
            Do("tap LoginView.LoginAuswahlClick", "swipe LoginAuswahlHolder#1.Button half", "click SwipeToDelete#1.DeleteButton");
            Assert.DoesNotContain("Hofladen Linde", Screen);
            Do("swipe LoginAuswahlHolder#0.Button");
            Assert.DoesNotContain("Café Sonnenschein", Screen);
            // With both rows removed, the file holds an empty JSON array rather than being
            // deleted.
            Assert.Equal("[]", File.ReadAllText(l_datei));
            // The popup has no cancel button: the phone's back button closes it.
            Do("key Escape");
            Assert.DoesNotContain("popup LoginAuswahl", Screen);
        }

        [Fact]
        public void J3_a_forgotten_password_is_replaced_and_logs_in()
        {
            Connect();
            Do("tap LoginView.PwdVergessenClick");
            // Both an empty address and one without an @ are refused with the same message, and
            // neither reaches the server, as the log check after the loop shows.
            foreach (string l_mail in new[] { "", "kiosk.bahnhof.example.com" })
            {
                Do("type PwdVergessen.Email " + l_mail, "press Senden");
                Assert.Equal("popup Meldung: Falsche E-Mail | Bitte zuerst eine korrekte E-Mail Adresse erfassen!", LastPopup);
                Do("press OK");
            }
            Assert.DoesNotContain(ServerLog, l => l.StartsWith("forgotPassword"));

            Do("type PwdVergessen.Email kiosk.bahnhof@example.com", "press Senden");
            Assert.StartsWith("popup Meldung: E-Mail gesendet", LastPopup);
            Do("press OK");
            // The new password is the text after the last ": " of the newest matching server log
            // line.
            string l_neu = ServerLog.Last(l => l.StartsWith("forgotPassword: new password for filiale2: ")).Split(": ").Last();
            // Connect above already stored the address and switched it on, so LoginAs reaches the
            // server.
            LoginAs("filiale2", l_neu);
            // The server asks for a password change after a reset.
            Assert.Contains("== view MainMenuView ==", Screen);
            Assert.Contains("== popup Change_pwd (front) ==", Screen);
        }

        [Fact]
        public void J4_the_admin_password_stores_the_address_and_the_switch_uses_it()
        {
            Do("tap LoginView.VerbindungClick", "type Verbindung.password falsch",
               "type Verbindung.connectionString ws://127.0.0.1", "press OK");
            // A wrong admin password leaves the stored address empty; the right one stores exactly
            // the typed address.
            Assert.Equal("popup Meldung: Der Passwort ist inkorrekt!", LastPopup);
            Assert.Equal("", PlayerPrefs.GetString("server_adress", ""));
            Do("press OK", "type Verbindung.password <ADMIN_PASSWORD>", "press OK");
            Assert.Equal("ws://127.0.0.1", PlayerPrefs.GetString("server_adress", ""));

            // Switched off, the app talks to its default address: the stand-in hears nothing.
            LoginAs("baecker1", "Baecker2024");
            Assert.DoesNotContain(ServerLog, l => l.StartsWith("connectUser"));
            // OtherImage is inactive while the switch is off, and it is active when the connection
            // popup opens again after the tap on ServerAdressClick.
            Assert.False(LoginView.Instance.OtherImage.activeSelf);
            Do("tap LoginView.ServerAdressClick", "tap LoginView.LoginClick");
            Assert.Contains(ServerLog, l => l.StartsWith("connectUser"));
            // baecker1 has not consented yet, so the first login that reaches the server stops at
            // the privacy view.
            Assert.Contains("== view DatenschutzView ==", Screen);

            Do("tap DatenschutzView.CancelClick", "tap LoginView.VerbindungClick");
            Assert.True(LoginView.Instance.OtherImage.activeSelf);
            Assert.Contains("connectionString: [input] \"ws://127.0.0.1\"", Screen);
        }

        [Fact]
        public void J5_privacy_notice_needs_reading_to_the_end_stores_the_date_and_cancel_returns()
        {
            Connect();
            LoginAs("baecker1", "Baecker2024");
            Assert.Contains("ContentText: \"Datenschutzerklärung der Bäckerei Muster", Screen);
            // OK stays disabled until the text has been read to the end, so clicking it keeps the
            // privacy view open.
            Assert.Contains("OK: [button, disabled]", Screen);
            Do("click DatenschutzView.OKButton");
            Assert.Contains("== view DatenschutzView ==", Screen);
            // Cancel goes back to the login view and stores no consent date.
            Do("press Abbrechen");
            Assert.Contains("== view LoginView ==", Screen);
            Assert.DoesNotContain("DatenschutzView", Screen);
            Assert.Equal("", UserField("baecker1", "Datenschutz_datum"));

            // Scrolling to 0 reaches the end of the text; after the 1.5 second wait OK is enabled.
            Do("tap LoginView.LoginClick", "scroll DatenschutzView.ScrollView 0", "wait 1.5");
            Assert.Contains("OK: [button]", Screen);
            Do("press OK");
            Assert.Contains("== view MainMenuView ==", Screen);
            Assert.DoesNotContain("DatenschutzView", Screen);
            // Accepting stores today's date, as dd.MM.yyyy, on the user's record.
            Assert.Equal(Day(0), UserField("baecker1", "Datenschutz_datum"));
        }

        [Fact]
        public void J5_the_notice_shows_when_the_consent_is_older_than_the_suppliers_date_or_30_days()
        {
            Connect();
            // supplier's date, user's date, notice shown
            var l_cases = new[] { (Day(-10), Day(-11), true), (Day(-10), Day(-10), false), ("", Day(-31), true), ("", Day(-29), false) };
            foreach ((string l_kunde, string l_user, bool l_shown) in l_cases)
            {
                // Both dates are set before each login, so every case starts from its own pair of
                // dates.
                Change(s => s.Suppliers, "kompId", "5", "Datenschutz_datum", l_kunde);
                Change(s => s.Users, "Id", "baecker1", "Datenschutz_datum", l_user);
                LoginAs("baecker1", "Baecker2024");
                Assert.True(l_shown == Screen.Contains("== view DatenschutzView =="), l_kunde + " / " + l_user);
                // Either answer returns to the login view for the next case.
                Do(l_shown ? "press Abbrechen" : "tap MainMenuView.LogoutClick");
            }
        }

        [Fact]
        public void J6_voluntary_change_is_stored_and_remembered_for_the_next_start()
        {
            Login();
            Do("tap MainMenuView.EinstellungClick", "click ContentEinstellungHeaderHolder#0.Button");
            Assert.Contains("Login: \"baecker1\"", Screen);
            // AlsStdSpeichernClick keeps the new password as the saved login; the server record is
            // then checked for the new value.
            Do("tap ContentUserInfo.changePwdClick", "type ChangePwd.Pwd Sonne2025", "type ChangePwd.Pwd2 Sonne2025",
               "tap ChangePwd.AlsStdSpeichernClick", "press OK");
            Assert.Equal("popup Meldung: Passwort ändern | Das Kennwort wurde erfolgreich geändert.", LastPopup);
            Assert.Equal("Sonne2025", UserField("baecker1", "Pwd"));
            Do("press OK");

            // After the restart the login view is filled with the saved user and the new password.
            BuildScene();
            Assert.Contains("User: [input] \"baecker1\"", Screen);
            Assert.Contains("Pwd: [input] \"Sonne2025\"", Screen);
            // Connect switches the server on again only when the stored switch is off; the address
            // is typed anew either way.
            Connect();
            Do("tap LoginView.LoginClick");
            Assert.Contains("== view MainMenuView ==", Screen);
        }

        [Fact]
        public void J6_forced_change_checks_the_rules_then_the_next_login_needs_the_new_password()
        {
            Login("filiale2", "Filiale2024");
            Assert.Contains("== popup Change_pwd (front) ==", Screen);
            // Every case but the mismatch breaks the rule: the empty one, Kiosk25 with 7
            // characters, kiosk2025 with no capital and KioskNeu! with no digit. The mismatched
            // pair is valid on its own, so only the confirmation fails.
            const string l_regel = "popup Meldung: Passwort ändern | Das Kennwort muss mindestens einen Großbuchstaben, eine Zahl und mindestens 8 Zeichen enthalten.";
            var l_cases = new[]
            {
                ("", "", l_regel),
                ("Kiosk2025", "Kiosk2026", "popup Meldung: Passwort ändern | Die Bestätigung für das neue Kennwort ist gescheitert"),
                ("Kiosk25", "Kiosk25", l_regel),
                ("kiosk2025", "kiosk2025", l_regel),
                ("KioskNeu!", "KioskNeu!", l_regel),
            };
            foreach ((string l_pwd, string l_pwd2, string l_meldung) in l_cases)
            {
                Do("type ChangePwd.Pwd " + l_pwd, "type ChangePwd.Pwd2 " + l_pwd2, "press OK");
                Assert.Equal(l_meldung, LastPopup);
                Do("press OK");
            }
            // None of the refused attempts changed the stored password.
            Assert.Equal("Filiale2024", UserField("filiale2", "Pwd"));

            Do("type ChangePwd.Pwd Kiosk2025", "type ChangePwd.Pwd2 Kiosk2025", "press OK");
            Assert.Equal("popup Meldung: Passwort ändern | Das Kennwort wurde erfolgreich geändert.", LastPopup);
            Do("press OK", "tap MainMenuView.LogoutClick");
            // After the change the old password is refused, and the new one logs in without asking
            // for a change again.
            LoginAs("filiale2", "Filiale2024");
            Assert.Equal("popup Meldung: Anmeldung ist fehlgeschlagen | Der Passwort ist inkorrekt!", LastPopup);
            Do("press OK");
            LoginAs("filiale2", "Kiosk2025");
            Assert.Contains("== view MainMenuView ==", Screen);
            Assert.DoesNotContain("Change_pwd", Screen);
        }

        [Fact]
        public void J7_logout_empties_the_login_and_another_user_logs_in()
        {
            Login();
            Do("tap MainMenuView.LogoutClick");
            string l_screen = Screen;
            Assert.Contains("== view LoginView ==", l_screen);
            Assert.DoesNotContain("MainMenuView", l_screen);
            // Logout clears both login fields.
            Assert.Contains("User: [input] \"\"", l_screen);
            Assert.Contains("Pwd: [input] \"\"", l_screen);

            LoginAs("filiale2", "Filiale2024");
            l_screen = Screen;
            Assert.Contains("== view MainMenuView ==", l_screen);
            // filiale2's main menu shows FBestButton but no favourites button and no welcome text.
            Assert.Contains("FBestButton: [button]", l_screen);
            Assert.DoesNotContain("FavoriteButton", l_screen);
            Assert.DoesNotContain("WelcomeText", l_screen);
        }

        [Fact]
        public void Notices_newer_version_inactive_user_and_past_trial_end_close_the_app_after_the_answer()
        {
            const string l_deaktiviert = "popup Meldung: Die Funktionen sind derzeit deaktiviert.\nGrund könnte sein,";
            // The changes stay in the store between cases because the server is not restarted: the
            // second case sets the version back to 1.0.0 so that only the inactive user triggers
            // its notice, and the third case keeps that version.
            var l_cases = new (Action, string, string, string)[]
            {
                (() => Change(s => s.AppInfos, "App", "BackBest", "CurrentVersion", "1.1.0"), "baecker1", "Baecker2024",
                    "popup Meldung: Eine neue Version ist verfügbar. | Bitte installieren Sie zuerst die neue Version."),
                (() => Change(s => s.AppInfos, "App", "BackBest", "CurrentVersion", "1.0.0"), "inaktiv4", "Inaktiv2024", l_deaktiviert),
                (() => Change(s => s.Suppliers, "kompId", "5", "EndTestDatum", Day(-1)), "baecker1", "Baecker2024", l_deaktiviert),
            };
            foreach ((Action l_data, string l_user, string l_pwd, string l_meldung) in l_cases)
            {
                // Each case starts the app anew and then changes the server data before logging
                // in.
                BuildScene();
                l_data();
                Login(l_user, l_pwd);
                Assert.StartsWith(l_meldung, LastPopup);
                // The app asks to quit only after the notice has been answered with OK.
                Assert.False(Application.QuitRequested);
                Do("press OK");
                Assert.True(Application.QuitRequested, l_meldung);
            }

            // The trial still runs on its last day; an older version with more digits is no update.
            BuildScene();
            // These overwrite the values the loop left in the store.
            Change(s => s.Suppliers, "kompId", "5", "EndTestDatum", Day(0));
            Change(s => s.AppInfos, "App", "BackBest", "CurrentVersion", "0.9.10");
            Login();
            Assert.Contains("== view MainMenuView ==", Screen);
            Assert.DoesNotContain("popup Meldung", Screen);
        }

        [Fact]
        public void Notices_a_server_update_later_today_is_announced_at_login()
        {
            // Later today, past the 10-to-5-minute window that Update announces itself.
            DateTime l_um = DateTime.Now.AddMinutes(3);
            // NextUpdate is stored to the minute, formatted as dd.MM.yyyy HH:mm.
            Change(s => s.AppInfos, "App", "BackBest", "NextUpdate", l_um.ToString("dd.MM.yyyy HH:mm"));
            Login();
            // The expected time goes through the app's own parser and the short time format, so it
            // matches the culture the app runs in; the message ends with a space.
            Assert.Equal("popup Meldung: Der Server wird kurz Heute am " + Utils.DateTimeParse(l_um.ToString("dd.MM.yyyy HH:mm")).ToShortTimeString()
                + " aktualisiert | Die App kann dann einige Minuten nicht benutzt werden. ", LastPopup);
            Do("press OK");
            Assert.Contains("== view MainMenuView ==", Screen);
            // This notice only informs: the menu opens and the app keeps running.
            Assert.False(Application.QuitRequested);
        }
    }
}
