/*
 * Exercises the order views and their header options menu. It checks popups, rendered rows and the
 * server's order heads (StoredKopf) and positions (BewePos). OpenOrder steps day by day from the
 * day the view opens on, Menu opens the header options and taps one handler, and Pos finds a
 * stored position by ID. Head IDs are a prefix such as BEST-1001-K- or RET-1001-K- plus Day of an
 * offset, and position IDs append the article number. Several tests change the server store under
 * its Sync lock before logging in, so the app loads the changed data.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using ServerStandIn;
using UnityEngine;
using UnityPlayer;
using Xunit;

namespace App.Tests
{
    /// <summary>
    /// J14, J15, J17–J22: favourites and standing orders copied into an empty order, and the order's
    /// header menu (reopen, delete, save as favourite list, sort, order deadlines, help).
    /// baecker1's orders: tomorrow open, +2 released, +3 released and locked, today picked up.
    /// </summary>
    public class HeaderMenuTests : AppTest
    {
        /// <summary>
        /// Collapses every run of whitespace, newlines included, into one space. A row dumped over
        /// several lines can then be matched as one string, such as Art_id: "101" Bezeichnung:
        /// "Weizenbrötchen" Menge: "30".
        /// </summary>
        static string Flat(string p_text) { return Regex.Replace(p_text, @"\s+", " "); }

        /// <summary>The order list, opened on tomorrow (the first orderable day) and moved to today + p_offset.</summary>
        void OpenOrder(int p_offset, string p_bewe = "BEST")
        {
            // The order list opens on offset 1 and other movement types open on offset 0.
            // OpenOrder(4) taps Next three times, OpenOrder(1) taps nothing, and OpenOrder(-2,
            // "RET") taps Previous twice.
            Do("tap BewegungView.openBewe " + p_bewe);
            int l_start = p_bewe == "BEST" ? 1 : 0;
            for (int i = l_start; i < p_offset; i++) Do("tap BewegungView.NextClick");
            for (int i = l_start; i > p_offset; i--) Do("tap BewegungView.PreviousClick");
        }

        /// <summary>
        /// Every header menu action in these tests goes through this pair of taps.
        /// </summary>
        void Menu(string p_handler) { Do("tap BewegungView.HeaderOptionsClick", "tap KopfOptions." + p_handler); }

        /// <summary>
        /// Tests call Assert.Null on the same lookup, so a missing position comes back as null.
        /// </summary>
        JObject Pos(string p_id) { return Stored(s => s.BewePos, p => Store.Get(p, "ID") == p_id); }

        /// <summary>filiale2 (standing orders) without the forced password change.</summary>
        void LoginFiliale()
        {
            lock (Server.Store.Sync) Store.Set(Server.Store.FindUser("filiale2"), "KZChangePassword", false);
            Login("filiale2", "Filiale2024");
        }

        /// <summary>Days ahead without an order of filiale2 whose weekday has a standing order (Mon–Sat).</summary>
        int[] FilialeDays() { return new[] { 1, 3, 4 }.Where(o => Server.Today.AddDays(o).DayOfWeek != DayOfWeek.Sunday).ToArray(); }

        /// <summary>
        /// Sunday is 0 in DayOfWeek and becomes 7, while Monday to Saturday keep 1 to 6. This
        /// numbering matches the suffix of the standing order IDs FBEST-1002-K-n removed in the J15
        /// test.
        /// </summary>
        static int Weekday(DateTime p_day) { return p_day.DayOfWeek == DayOfWeek.Sunday ? 7 : (int)p_day.DayOfWeek; }

        [Fact]
        public void J14_a_favourite_list_is_copied_into_an_empty_order()
        {
            Login();
            // Offset 4 has no order yet, so the add button asks about a favourite list.
            OpenOrder(4);
            Do("tap BewegungView.AddPosClick");
            Assert.Equal("popup Meldung: Favoritenliste | Wollen Sie eine Favoritenliste übernehmen?", LastPopup);
            Do("press Ja");
            Assert.Contains("== popup Favorite_auswahl", Screen);
            // Copying with no list selected is refused with a prompt.
            Do("press Kopieren");
            Assert.Equal("popup Meldung: Wählen Sie bitte zuerst eine Favoritenliste!", LastPopup);
            Do("press OK", "click ContentFavoriteKopfHolder#0.Button", "press Kopieren");
            Assert.Equal("popup QuickInfo: Favoritenliste wurde übernommen", LastPopup);

            // "Wochentags": 30 rolls, and 10 pretzels, which are blocked that day and come in with 0.
            string l_screen = Flat(Screen);
            Assert.Contains("Art_id: \"103\" Bezeichnung: \"Laugenbrezel\" Menge: \"0\"", l_screen);
            Assert.Contains("Art_id: \"101\" Bezeichnung: \"Weizenbrötchen\" Menge: \"30\"", l_screen);
            Assert.Contains("Gesamtmenge: \"30\"", l_screen);
            // Copying created an order head for day 4 with status 0. Both rows are stored, the
            // blocked one with quantity 0.
            string l_id = "BEST-1001-K-" + Day(4);
            Assert.Equal("0", Store.Get(StoredKopf(l_id), "Status"));
            Assert.Equal(30m, Pos(l_id + "-101").Value<decimal>("Menge"));
            Assert.Equal(0m, Pos(l_id + "-103").Value<decimal>("Menge"));
        }

        [Fact]
        public void J14_Nein_to_the_question_goes_on_to_the_article_search()
        {
            Login();
            OpenOrder(4);
            // Answering Nein skips the copy, goes to the search and creates no order head.
            Do("tap BewegungView.AddPosClick", "press Nein");
            Assert.Contains("== view ArtikelSuchen ==", Screen);
            Assert.Null(StoredKopf("BEST-1001-K-" + Day(4)));
        }

        [Fact]
        public void J15_the_standing_order_of_the_weekday_is_copied_and_a_changed_row_is_reset()
        {
            LoginFiliale();
            int l_offset = FilialeDays()[0];
            // The standing orders differ on Saturday: 60 rolls and 6 loaves, against 40 and 4 on
            // the other days.
            bool l_saturday = Server.Today.AddDays(l_offset).DayOfWeek == DayOfWeek.Saturday;
            string l_rolls = l_saturday ? "60" : "40", l_bread = l_saturday ? "6" : "4";
            OpenOrder(l_offset);
            Do("tap BewegungView.AddPosClick");
            // No question is asked: the standing order of the weekday is copied right away.
            Assert.Equal("popup QuickInfo: Festbestellung wurde übernommen", LastPopup);
            string l_screen = Flat(Screen);
            Assert.Contains("Art_id: \"102\" Bezeichnung: \"Roggenbrot 750 g\" Menge: \"" + l_bread + "\"", l_screen);
            Assert.Contains("Art_id: \"101\" Bezeichnung: \"Weizenbrötchen\" Menge: \"" + l_rolls + "\"", l_screen);
            string l_id = "BEST-1002-K-" + Day(l_offset);
            // The status of the copied position records its standing-order origin and quantity.
            // This is what the reset below goes back to.
            Assert.StartsWith("FBEST:" + l_rolls, Store.Get(Pos(l_id + "-101"), "Status"));

            // Rows sort by name, so row 1 is Weizenbrötchen, and its input opens with the copied
            // quantity.
            Do("click ContentArtikelHolder#1.Button");
            Assert.Contains("Input: [input] \"" + l_rolls + "\"", Screen);
            Do("type ContentArtikelHolder#1.Input 25", "click ContentArtikelHolder#1.BestellButton");
            Assert.Contains("Art_id: \"101\" Bezeichnung: \"Weizenbrötchen\" Menge: \"25\"", Flat(Screen));
            // The second swipe button opens the position options, which offer the standing-order
            // quantity.
            Do("click SwipeToDelete#1.Button2");
            Assert.Contains("FavoriteLabel: \"Menge aus Festbestellung\"", Screen);
            Do("tap PosOptions.AusFavoriteClick");
            l_screen = Flat(Screen);
            Assert.Contains("Art_id: \"101\" Bezeichnung: \"Weizenbrötchen\" Menge: \"" + l_rolls + "\"", l_screen);
            // After the reset the total is the standing order again, such as 40 + 4 = 44 on a
            // weekday or 60 + 6 = 66 on a Saturday.
            Assert.Contains("Gesamtmenge: \"" + (int.Parse(l_rolls) + int.Parse(l_bread)) + "\"", l_screen);
        }

        [Fact]
        public void J15_no_standing_order_for_the_weekday_opens_the_search_and_an_empty_one_is_reported()
        {
            int[] l_days = FilialeDays();
            // The first free day loses its whole standing-order head and the second keeps its head
            // but loses every position. For example, a Tuesday gives weekday number 2 and the ID
            // FBEST-1002-K-2.
            int l_none = Weekday(Server.Today.AddDays(l_days[0])), l_empty = Weekday(Server.Today.AddDays(l_days[1]));
            lock (Server.Store.Sync)
            {
                Server.Store.FFMengeKopf.RemoveAll(k => Store.Get(k, "ID") == "FBEST-1002-K-" + l_none);
                Server.Store.FFMengePos.RemoveAll(p => Store.Get(p, "ID").StartsWith("FBEST-1002-K-" + l_empty + "-"));
            }
            LoginFiliale();

            // A head with no positions is reported as no standing order, and no order head is
            // created.
            OpenOrder(l_days[1]);
            Do("tap BewegungView.AddPosClick");
            Assert.Equal("popup Meldung: Keine Festbestellung | Es ist keine Festbestellung vorhanden.\nBitte setzen Sie sich mit ihrem Lieferanten in Verbindung.", LastPopup);
            Assert.Null(StoredKopf("BEST-1002-K-" + Day(l_days[1])));

            Do("press OK", "tap BewegungView.OnMainClick");
            // A weekday with no standing-order head at all goes on to the article search without
            // creating an order.
            OpenOrder(l_days[0]);
            Do("tap BewegungView.AddPosClick");
            Assert.Contains("== view ArtikelSuchen ==", Screen);
            Assert.Null(StoredKopf("BEST-1002-K-" + Day(l_days[0])));
        }

        [Fact]
        public void J17_a_released_order_is_reopened_after_the_question()
        {
            Login();
            OpenOrder(2);
            Menu("reOpenBeweClick");
            Assert.Equal("popup Meldung: Die Bestellung ist gesperrt! | Die Bestellung ist schon freigegeben.\nWollen Sie die Bestellung zu Änderung entsperren?", LastPopup);
            Do("press Ja");
            // Answering Ja sets the server's status back to 0.
            Assert.Equal("0", Store.Get(StoredKopf("BEST-1001-K-" + Day(2)), "Status"));
            // The rows can be changed again: a tap opens the quantity input (Rumkugel, 5).
            Do("click ContentArtikelHolder#0.Button");
            Assert.Contains("Input: [input] \"5\"", Screen);
        }

        [Fact]
        public void J17_locked_picked_up_and_still_open_orders_are_not_reopened()
        {
            Login();
            // Offset 1 is still open, so there is nothing to reopen.
            OpenOrder(1);
            Menu("reOpenBeweClick");
            Assert.Equal("popup Meldung: Bestellung für den " + ShortDate(1) + " ist noch nicht freigegeben!", LastPopup);

            // +2: released; the supplier locks it after the app loaded it, so only the server knows.
            Do("press OK", "tap BewegungView.NextClick");
            // The flag is set on the server after the app has loaded the order, and the popup
            // shows the reopen is refused all the same.
            lock (Server.Store.Sync) Store.Set(StoredKopf("BEST-1001-K-" + Day(2)), "KzImportLock", true);
            Menu("reOpenBeweClick");
            Assert.Equal("popup Meldung: Die Bestellung ist gesperrt! | Die Bestellung kann für den " + ShortDate(2) + " nicht mehr geöffnet werden!", LastPopup);

            // +3: released and locked when loaded.
            Do("press OK", "tap BewegungView.NextClick");
            Menu("reOpenBeweClick");
            Assert.Equal("popup Meldung: Die Bestellung ist gesperrt! | Die Bestellung kann für den " + ShortDate(3) + " nicht mehr geöffnet werden!", LastPopup);

            // Three Previous taps go from offset 3 back to today.
            Do("press OK", "tap BewegungView.PreviousClick", "tap BewegungView.PreviousClick", "tap BewegungView.PreviousClick");
            Menu("reOpenBeweClick");
            Assert.Equal("popup Meldung: Die Bestellung ist gesperrt! | Bestellung würde schon abgeholt und kann daher nicht mehr für den " + ShortDate(0) + " geöffnet werden!", LastPopup);
            // None of the refused reopens changed a status: the +2 order is still 1 and today's
            // order is still 2.
            Assert.Equal("1", Store.Get(StoredKopf("BEST-1001-K-" + Day(2)), "Status"));
            Assert.Equal("2", Store.Get(StoredKopf("BEST-1001-K-" + Day(0)), "Status"));
        }

        [Fact]
        public void J17_J18_J19_without_an_order_for_the_day_the_menu_says_there_is_none()
        {
            Login();
            OpenOrder(4);
            // All three handlers share one check for a day without an order and give the same
            // popup.
            foreach (string l_handler in new[] { "reOpenBeweClick", "DeleteClick", "FavoriteClick" })
            {
                Menu(l_handler);
                Assert.Equal("popup Meldung: Kein Bestellung für den " + ShortDate(4) + " vorhanden!", LastPopup);
                Do("press OK");
            }
            Assert.DoesNotContain("popup NewFavorite", Screen);
        }

        [Fact]
        public void J18_the_whole_order_is_deleted_after_the_question()
        {
            Login();
            OpenOrder(1);
            Menu("DeleteClick");
            Assert.Equal("popup Meldung: Löschen | Wollen Sie die Bestellung wirklich löschen?", LastPopup);
            Do("press Ja");
            string l_screen = Screen;
            // No rows and no total are left in the view.
            Assert.DoesNotContain("BeweRow(Clone)", l_screen);
            Assert.DoesNotContain("Gesamtmenge", l_screen);
            string l_id = "BEST-1001-K-" + Day(1);
            Assert.Null(StoredKopf(l_id));
            // The StartsWith check would find any position of the deleted head, so none remain.
            Assert.Null(Stored(s => s.BewePos, p => Store.Get(p, "ID").StartsWith(l_id)));
        }

        [Fact]
        public void J18_Nein_keeps_the_order_released_or_expired_ones_stay_and_a_return_is_deleted()
        {
            // Today's order is set back to status 0 before login. Its delete is then refused
            // because the deadline has passed, not because it was released.
            lock (Server.Store.Sync) Store.Set(StoredKopf("BEST-1001-K-" + Day(0)), "Status", 0);
            Login();
            OpenOrder(1);
            Menu("DeleteClick");
            Do("press Nein");
            Assert.NotNull(StoredKopf("BEST-1001-K-" + Day(1)));

            // Offset 2 holds a released order, so its delete is refused.
            Do("tap BewegungView.NextClick");
            Menu("DeleteClick");
            Assert.Equal("popup Meldung: Löschen der Bestellung nicht möglich! | Die Bestellung ist schon freigegeben und kann daher nicht mehr gelöscht werden!", LastPopup);
            // Two Previous taps go from offset 2 back to today.
            Do("press OK", "tap BewegungView.PreviousClick", "tap BewegungView.PreviousClick");
            Menu("DeleteClick");
            Assert.Equal("popup Meldung: Löschen der Bestellung nicht möglich! | Die Bestellung kann nicht gelöscht werden da die Bestellfrist abgelaufen ist!", LastPopup);
            Assert.NotNull(StoredKopf("BEST-1001-K-" + Day(2)));
            Assert.NotNull(StoredKopf("BEST-1001-K-" + Day(0)));

            Do("press OK", "tap BewegungView.OnMainClick");
            // The return on offset -2 is released and cannot be deleted. The one on -1 can, which
            // the next steps show.
            OpenOrder(-2, "RET");
            Menu("DeleteClick");
            Assert.Equal("popup Meldung: Löschen der Retour nicht möglich! | Die Retoure ist schon freigegeben und kann daher nicht mehr gelöscht werden!", LastPopup);
            Do("press OK", "tap BewegungView.NextClick");
            Menu("DeleteClick");
            Assert.Equal("popup Meldung: Löschen | Wollen Sie die Retouren wirklich löschen?", LastPopup);
            Do("press Ja");
            Assert.Null(StoredKopf("RET-1001-K-" + Day(-1)));
            Assert.NotNull(StoredKopf("RET-1001-K-" + Day(-2)));
        }

        [Fact]
        public void J19_the_order_is_saved_as_a_new_favourite_list()
        {
            Login();
            OpenOrder(1);
            Menu("FavoriteClick");
            Do("type NeuFavorite.Name Samstagsbestellung", "press Erstellen");
            Assert.Equal("popup QuickInfo: Favoritenliste wurde erfolgreich erstellt", LastPopup);
            Assert.DoesNotContain("popup NewFavorite", Screen);
            // One row for the new list beside the two there were.
            Assert.Equal(3, FavoriteKopfView.Instance.ContentList.childCount);

            // The list's total, read back from the server, is the sum of its positions.
            Do("tap BewegungView.OnMainClick", "tap FavoriteKopfView.showFavorite FAV");
            // The total of 55 is the 15 Rumkugel and 40 Weizenbrötchen of the saved order.
            Assert.Contains("Bezeichnung: \"Samstagsbestellung\" Menge: \"55\"", Flat(Screen));
            Do("click ContentFavoriteKopfHolder#2.Button");
            string l_screen = Flat(Screen);
            Assert.Contains("== view FavoritePosView ==", l_screen);
            Assert.Contains("Art_id: \"104\" Bezeichnung: \"Rumkugel\" Menge: \"15\"", l_screen);
            Assert.Contains("Art_id: \"101\" Bezeichnung: \"Weizenbrötchen\" Menge: \"40\"", l_screen);
            // As the third list, the new head is stored as K-3.
            JObject l_kopf = Stored(s => s.FFMengeKopf, k => Store.Get(k, "ID") == "FAV-1001-K-3");
            Assert.Equal("Samstagsbestellung", Store.Get(l_kopf, "Bezeichnung"));
            // The positions are summed under the Sync lock and compared with the Gesamtmenge
            // stored on the head.
            lock (Server.Store.Sync)
                Assert.Equal(Server.Store.FFMengePos.Where(p => Store.Get(p, "ID").StartsWith("FAV-1001-K-3-")).Sum(p => decimal.Parse(Store.Get(p, "Menge"))), decimal.Parse(Store.Get(l_kopf, "Gesamtmenge")));
        }

        [Fact]
        public void J20_positions_are_sorted_and_the_order_kept_as_default_for_the_next_login()
        {
            Login();
            OpenOrder(1);
            // By name (the default): Rumkugel (104) before Weizenbrötchen (101).
            Assert.Matches("\"104\".*\"101\"", Flat(Screen));
            Menu("SortClick");
            // The sort choice is saved as the default before the prompt is closed.
            Do("press Artikelnummer aufsteigend", "press Als Standard speichern", "press OK");
            Assert.Matches("\"101\".*\"104\"", Flat(Screen));
            // The saved default is kept in PlayerPrefs under bewe_sort, and the rebuild below
            // reads it again.
            Assert.Equal("ID_ASC", PlayerPrefs.GetString("bewe_sort", ""));

            // After the rebuild and a new login, the order list uses the saved sort without the
            // menu being used.
            BuildScene();
            Login();
            OpenOrder(1);
            Assert.Matches("\"101\".*\"104\"", Flat(Screen));
        }

        [Fact]
        public void J21_order_deadlines_from_the_menu_and_from_the_settings()
        {
            Login();
            OpenOrder(1);
            Menu("BestellUhrzeitClick");
            string l_screen = Flat(Screen);
            Assert.Contains("== view BestellUhrzeitView ==", l_screen);
            // The deadline view replaces the order view rather than opening above it.
            Assert.DoesNotContain("== view BewegungView ==", l_screen);
            Assert.Contains("T1: \"Standardtage \"", l_screen);
            Assert.Contains("T1: \"Montag\" T2: \"Sonntag\" T3: \"23:59\"", l_screen);
            Assert.Contains("T1: \"Sonntag\" T2: \"Samstag\" T3: \"23:59\"", l_screen);
            Assert.Contains("T1: \"Ausnahme Liefertage bis " + ShortDate(30) + "\"", l_screen);
            Assert.Contains(ShortDate(5) + "</b> ist keine Bestellung möglich", l_screen);
            // The word between the two dates is matched with \w+, so the test does not depend on
            // which weekday that date falls on.
            Assert.Matches(Regex.Escape(ShortDate(6) + "</b> ist Bestellannahmetag ") + "\\w+ " + Regex.Escape(ShortDate(3) + " um 10:00"), l_screen);
            Do("tap BestellUhrzeitView.zurueckClick");
            Assert.Contains("== view BewegungView ==", Screen);

            // The deadline view is also reached from row 4 of the settings list, and going back
            // returns to the settings.
            Do("tap BewegungView.OnMainClick", "tap MainMenuView.EinstellungClick", "click ContentEinstellungHeaderHolder#4.Button");
            l_screen = Flat(Screen);
            Assert.Contains("== view BestellUhrzeitView ==", l_screen);
            Assert.Contains("T1: \"Montag\" T2: \"Sonntag\" T3: \"23:59\"", l_screen);
            Do("tap BestellUhrzeitView.zurueckClick");
            Assert.StartsWith("== view EinstellungView ==", Screen);
        }

        [Fact]
        public void J22_help_opens_the_help_address()
        {
            Login();
            OpenOrder(1);
            Menu("HilfeClick");
            // The help action is checked by the last entry of the player log, which must be the
            // OpenURL call with the help address.
            Assert.Equal("OpenURL: https://www.bakery-portal.example/orderhelp/", Player.Log.Last());
        }
    }
}
