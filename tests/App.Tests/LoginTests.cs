/*
 * Drives the app through its login screen with scripted commands and checks the rendered screen
 * text and the last popup. The first test starts on the login view, logs in through the base class
 * helper and checks the main menu's names, buttons and open-item counters. The second connects
 * without logging in and tries three credential sets in turn. The server refuses each with its own
 * message, and the app returns to the login view after OK.
 */
using System.Linq;
using Xunit;

namespace App.Tests
{
    /// <summary>J1: logging in loads all data and ends in the main menu; the server's refusals.</summary>
    public class LoginTests : AppTest
    {
        [Fact]
        public void J1_login_loads_the_data_and_shows_the_main_menu()
        {
            Assert.Contains("== view LoginView ==", Screen);
            Login();

            string l_screen = Screen;
            Assert.Contains("== view MainMenuView ==", l_screen);
            Assert.Contains("MandantName: \"Bäckerei Muster\"", l_screen);
            Assert.Contains("WelcomeText: \"Willkommen", l_screen);
            // baecker1 has favourites (no standing orders), returns and corrections.
            Assert.Contains("FavoriteButton: [button]", l_screen);
            // The button named FBestButton must be absent for this user, while the favourites
            // button above is present.
            Assert.DoesNotContain("FBestButton", l_screen);
            Assert.Contains("RetourButton: [button]", l_screen);
            Assert.Contains("EliefButton: [button]", l_screen);
            // One open order (tomorrow), one open return, one unread message.
            Assert.Contains("Anzahl_Best_text: \"1\"", l_screen);
            Assert.Contains("Anzahl_ret_text: \"1\"", l_screen);
            Assert.Contains("Anzahl_text: \"1\"", l_screen);
            // The check looks for the name anywhere on the screen, so it shows that the login view
            // was replaced and not left behind the menu.
            Assert.DoesNotContain("LoginView", l_screen);
        }

        [Fact]
        public void J1_the_server_refuses_wrong_password_unknown_user_and_switched_off_account()
        {
            Connect();
            string[][] l_cases =
            {
                new[] { "baecker1", "Falsch2024", "Der Passwort ist inkorrekt!" },
                new[] { "niemand", "Baecker2024", "Der Benutzername ist nicht registriert!" },
                new[] { "gesperrt3", "Gesperrt2024", "Ihr Nutzungskonto beim Lieferanten ist deaktiviert!" },
            };
            foreach (string[] c in l_cases)
            {
                Do("type LoginView.User " + c[0], "type LoginView.Pwd " + c[1], "tap LoginView.LoginClick");
                // StartsWith lets the popup carry more text after the server's reason without
                // failing the check.
                Assert.StartsWith("popup Meldung: Anmeldung ist fehlgeschlagen | " + c[2], LastPopup);
                // Each case must end back on the login view with the popup closed, so the next
                // credentials are typed into the same fields.
                Do("press OK");
                Assert.Contains("== view LoginView ==", Screen);
            }
        }
    }
}
