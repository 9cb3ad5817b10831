/*
 * Checks the message list, the two feedback forms reached from the settings and the feedback
 * history lists. Each test checks both what is on screen and what lands in the server's stored
 * notifications. Has looks up a stored notification by ID and compares one field with an exact
 * string, so a test can read flags such as KzGelesen once the app has sent them. In these tests
 * the store is checked only after a step that sends data, such as leaving the message list or
 * pressing Senden. Every test logs in first and works from the main menu.
 */
using System.Linq;
using ServerStandIn;
using Xunit;

namespace App.Tests
{
    /// <summary>J34–J36: messages, feedback to the bakery and about the app, the feedback history.</summary>
    public class MessageTests : AppTest
    {
        /// <summary>
        /// Returns true when a stored notification has this ID and the named field, read through
        /// Store.Get, equals the value. A missing notification and a different value both give
        /// false, so a failing check does not tell which case occurred.
        /// </summary>
        bool Has(string p_id, string p_field, string p_value)
        {
            return Stored(s => s.Notifications, n => Store.Get(n, "ID") == p_id && Store.Get(n, p_field) == p_value) != null;
        }

        [Fact]
        public void J34_messages_newest_first_search_filter_open_mark_delete_undo_saved_on_leaving()
        {
            Login();
            Assert.Contains("Anzahl_text: \"1\"", Screen);
            Do("tap NotificationView.OpenNotifClick");
            string l_screen = Screen;
            // Newest first, the unread one bold; feedbacks are not messages.
            Assert.InRange(l_screen.IndexOf("Neue Preise ab Montag\" [bold]"), 0, l_screen.IndexOf("Betreff: \"Betriebsferien\"\n"));
            Assert.DoesNotContain("Lieferung zu spät", l_screen);

            Do("type NotificationView.SearchField ferien");
            Assert.DoesNotContain("Neue Preise", Screen);
            // Clearing the search brings both messages back, so the row indexes used below refer
            // to the full list again.
            Do("tap NotificationView.clearSearch");

            // Opening the unread message shows it and marks it read.
            Do("click ContentNotifKopfHolder#0.Button");
            Assert.Contains("Message: \"Ab Montag gelten", Screen);
            Do("key Escape");
            // The subject line now ends without the bold marker, which shows that opening the
            // message marked it read.
            Assert.Contains("Betreff: \"Neue Preise ab Montag\"\n", Screen);

            // Swiping the read one offers "Ungelesen": it becomes unread.
            Do("swipe ContentNotifKopfHolder#1.Button half");
            Assert.Contains("Button2_Label: \"Ungelesen\"", Screen);
            Do("click SwipeToDelete#1.Button2");
            Assert.Contains("Betriebsferien\" [bold]", Screen);

            // Delete and undo, then delete the unread one for good.
            Do("swipe ContentNotifKopfHolder#0.Button");
            Assert.DoesNotContain("Neue Preise", Screen);
            Do("press Rückgängig");
            Assert.Contains("Neue Preise", Screen);
            // Row #1 is the message just marked unread. It is deleted for good, and the store
            // later shows KzGeloescht true with KzGelesen still false.
            Do("swipe ContentNotifKopfHolder#1.Button");

            // The only unread message is deleted, so the UNGELESEN filter shows no subject at all.
            Do("tap NotificationView.FilterClick UNGELESEN");
            Assert.DoesNotContain("Betreff:", Screen);
            Do("tap NotificationView.FilterClick GELESEN");
            Assert.Contains("Betreff: \"Neue Preise ab Montag\"\n", Screen);

            Do("tap NotificationView.ZurueckClick");
            // Leaving the list sends the flags. The menu's unread counter disappears because the
            // one unread message is deleted.
            Assert.DoesNotContain("Anzahl_text", Screen);
            Assert.True(Has("LI-1001-K-1", "KzGelesen", "true") && Has("LI-1001-K-1", "KzGeloescht", "false"));
            Assert.True(Has("LI-1001-K-2", "KzGelesen", "false") && Has("LI-1001-K-2", "KzGeloescht", "true"));
        }

        [Fact]
        public void J35_feedback_to_the_bakery_and_about_the_app_is_stored_and_needs_a_description()
        {
            Login();
            // Settings category 5 holds the bakery feedback entries: #0 opens the form, and J36
            // opens the history with #1.
            Do("tap MainMenuView.EinstellungClick", "tap EinstellungView.KategorieClick 5");
            Do("tap ContentUberAppHolder#0.Click");
            Assert.StartsWith("popup Feedback: Feedback an meine Bäckerei | BB", LastPopup);
            Do("type Feedback.Betreff Brötchen", "press Senden");
            // A subject alone is refused. The form stays open, so the description can be typed and
            // Senden pressed again.
            Assert.StartsWith("popup Meldung: Bitte zuerst eine Beschreibung erfassen!", LastPopup);
            Do("press OK", "type Feedback.Beschreibung Zu dunkel gebacken.", "press Senden");
            // No popup remains after a complete send, so the form has closed.
            Assert.DoesNotContain("== popup", Screen);
            // After the bakery's feedback with sequence 3.
            Assert.True(Has("BB-1001-K-" + Day(0) + "-4", "Message", "Zu dunkel gebacken."));

            // Category 7 lists the app entries, where #3 is the app feedback form and #4 its
            // history.
            Do("tap EinstellungView.KategorieClick 7");
            Assert.Contains("Bezeichnung: \"Feedback zur App\"", Screen);
            Do("tap ContentUberAppHolder#3.Click");
            Assert.StartsWith("popup Feedback: Feedback zur App | BK", LastPopup);
            Do("type Feedback.Betreff Schrift", "type Feedback.Beschreibung Bitte größer.", "press Senden");
            // The send is checked twice: through the server call logged with #5 and through a
            // stored BK notification whose message is the description.
            Assert.Contains(ServerLog, l => l.StartsWith("importZalnovioNotif#5 "));
            Assert.NotNull(Stored(s => s.Notifications, n => Store.Get(n, "Typ") == "BK" && Store.Get(n, "Message") == "Bitte größer."));
        }

        [Fact]
        public void J36_feedback_history_lists_what_was_sent_and_messages_keep_their_filter()
        {
            Login();
            Do("tap MainMenuView.EinstellungClick", "tap EinstellungView.KategorieClick 5");
            Do("tap ContentUberAppHolder#1.Click");
            string l_screen = Screen;
            // The two spaces after Feedbacks are part of the expected title.
            Assert.Contains("Title: \"Feedbacks  an meine Bäckerei\"", l_screen);
            Assert.Contains("Betreff: \"Lieferung zu spät\"", l_screen);
            Assert.DoesNotContain("Neue Preise", l_screen);
            // The history list has no filter button, unlike the message list.
            Assert.DoesNotContain("FilterButton", l_screen);
            // Opening a history row shows the stored message text of the bakery feedback.
            Do("click ContentNotifKopfHolder#0.Button");
            Assert.Contains("Message: \"Die Brötchen kamen heute erst um 7:15 Uhr.\"", Screen);
            // The first Escape closes the opened feedback and the second closes the history, which
            // returns to the settings view.
            Do("key Escape", "key Escape");
            Assert.Contains("== view EinstellungView ==", Screen);

            Do("tap EinstellungView.KategorieClick 7", "tap ContentUberAppHolder#4.Click");
            l_screen = Screen;
            Assert.Contains("Title: \"Feedbacks zur App\"", l_screen);
            Assert.Contains("Betreff: \"Schriftgröße\"", l_screen);
            // The app history lists only the app feedback and leaves out the bakery feedback.
            Assert.DoesNotContain("Lieferung zu spät", l_screen);

            // B4: the messages opened afterwards offer their filter again.
            Do("tap NotificationView.ZurueckClick", "tap EinstellungView.ZuruckClick", "tap NotificationView.OpenNotifClick");
            Assert.Contains("FilterButton: [button]", Screen);
        }
    }
}
