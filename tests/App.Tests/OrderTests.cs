/*
 * Drives ordering for baecker1 (KompID 1001, type K) and compares the screen and popups with the
 * server's stored heads and positions. Kopf and Pos find stored rows by IDs built as
 * BeweId-1001-K-date, with -ArtID added for positions. The date comes from Day applied to a day
 * offset. AddKopf and AddPos insert extra rows under the store's lock before the app loads them,
 * so a test prepares its data first and then calls OpenOrder. Edits reach the store at particular
 * steps, such as taking over from the search, releasing in the cart or leaving through
 * OnMainClick. The tests read the store right after those steps.
 */
using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityPlayer;
using Xunit;

namespace App.Tests
{
    /// <summary>J8-J13, J16, J23, J24: the main menu, a day's order, its positions, the cart and
    /// release; then the input rules of the order list (BewegungView.checkEingabeErlaubt and the
    /// article checks) and the two slips of issue 7.</summary>
    public class OrderTests : AppTest
    {
        /// <summary>
        /// The day offset goes through Day to build the ID's date, so Kopf(1) is tomorrow's head.
        /// p_bewe selects the movement kind and defaults to BEST.
        /// </summary>
        JObject Kopf(int p_day, string p_bewe = "BEST")
        {
            return StoredKopf(p_bewe + "-1001-K-" + Day(p_day));
        }

        JObject Pos(int p_day, int p_artId, string p_bewe = "BEST")
        {
            // Returns null when no stored position has that ID, which lets J13 and J16 prove that
            // a position was deleted and not just zeroed.
            return Stored(s => s.BewePos, p => (string)p["ID"] == p_bewe + "-1001-K-" + Day(p_day) + "-" + p_artId);
        }

        /// <summary>Adds an order head of baecker1 to the server's store.</summary>
        void AddKopf(int p_day, int p_status, decimal p_menge, decimal p_wert)
        {
            // The head's Status, Gesamtmenge and Gesamtwert are stored exactly as passed and are
            // not derived from any positions.
            lock (Server.Store.Sync)
                Server.Store.BeweKopf.Add(JObject.FromObject(new { ID = "BEST-1001-K-" + Day(p_day), BeweId = "BEST", KompID = 1001, KompTyp = "K", Datum = Day(p_day), Status = p_status, Gesamtmenge = p_menge, Gesamtwert = p_wert }));
        }

        /// <summary>Adds an order position of baecker1 ("Artikel n", price 1) to the server's store.</summary>
        void AddPos(int p_day, int p_artId, decimal p_menge)
        {
            // The position ID is the head ID plus "-" and the article ID, which is how Pos finds
            // it. No head is added, so a position can join an existing head such as tomorrow's.
            lock (Server.Store.Sync)
                Server.Store.BewePos.Add(JObject.FromObject(new { ID = "BEST-1001-K-" + Day(p_day) + "-" + p_artId, BeweId = "BEST", KompID = 1001, KompTyp = "K", Datum = Day(p_day), ArtID = p_artId, ArtBez = "Artikel " + p_artId, Menge = p_menge, Preis = 1m, status = "" }));
        }

        void OpenOrder()
        {
            Login();
            // BestButton opens the order on the first day that can still be ordered, which is
            // tomorrow in these tests (see J9).
            Do("click MainMenuView.BestButton");
        }

        [Fact]
        public void J8_the_main_menu_buttons_open_their_screens()
        {
            Login();
            // Each entry holds the command that opens a screen, a text expected there and the
            // command that returns to the main menu.
            string[][] l_buttons =
            {
                new[] { "click MainMenuView.BestButton", "Title: \"Bestellung\"", "tap BewegungView.OnMainClick" },
                new[] { "click MainMenuView.RetourButton", "Title: \"Retouren für\"", "tap BewegungView.OnMainClick" },
                new[] { "click MainMenuView.EliefButton", "Title: \"Lieferavis Korrekturen\"", "tap BewegungView.OnMainClick" },
                new[] { "click MainMenuView.FavoriteButton", "== view FavoriteKopfView ==", "tap FavoriteKopfView.ZuruekClick" },
                new[] { "click MainMenuView.ArtInfoButton", "Title: \"Artikelinformation\"", "tap ArtikelSuchen.UbernahmeClick" },
                new[] { "click MainMenuView.LiefButton", "== view LieferuebersichtView ==", "tap LieferuebersichtView.zurueckClick" },
                new[] { "click MainMenuView.InfoButton", "== view NotificationView ==", "tap NotificationView.ZurueckClick" },
            };
            foreach (string[] b in l_buttons)
            {
                Do(b[0]);
                Assert.Contains(b[1], Screen);
                // This also proves the menu was replaced and does not remain behind the opened
                // screen.
                Assert.DoesNotContain("== view MainMenuView ==", Screen);
                Do(b[2]);
                Assert.Contains("== view MainMenuView ==", Screen);
            }
            // Back from a corrected delivery notice, the menu counts it: the save reaches the server first.
            Assert.DoesNotContain("Anzahl_elief_text", Screen);
            Do("click MainMenuView.EliefButton");
            // Row(101) names the list holder of article 101, with its index after '#'. The
            // quantity becomes 18 before leaving, and leaving sends the change.
            Do("click " + Row(101) + ".Button", "type " + Row(101) + ".Input 18", "click " + Row(101) + ".BestellButton", "tap BewegungView.OnMainClick");
            Assert.Contains("Anzahl_elief_text: \"1\"", Screen);
            Do("press Abmelden");
            Assert.Contains("== view LoginView ==", Screen);
        }

        [Fact]
        public void J9_the_order_opens_on_the_first_orderable_day_and_moves_by_arrows_and_calendar()
        {
            OpenOrder();
            string l_screen = Screen;
            // The order opens on tomorrow. The label is the weekday name from Utils.getTagBez, a
            // space, then ShortDate(1).
            Assert.Contains("Datum: \"" + Utils.getTagBez(Server.Today.AddDays(1).DayOfWeek) + " " + ShortDate(1) + "\"", l_screen);
            Assert.Contains("Bezeichnung: \"Rumkugel\"", l_screen);
            Assert.Contains("Bezeichnung: \"Weizenbrötchen\"", l_screen);
            // 55 is tomorrow's stored total. J13 shows that Rumkugel accounts for 15 of it and
            // article 101 for 40.
            Assert.Contains("Gesamtmenge: \"55\"", l_screen);

            Do("tap BewegungView.PreviousClick");
            Assert.Contains(ShortDate(0) + "\"", Screen);
            // Today is shown with the passed-deadline info instead of an editable order.
            Assert.Contains("Info: \"Der Bestellfrist ist abgelaufen.\"", Screen);
            // Four steps forward from today reach T+4, which has no head, so no total is shown.
            Do("tap BewegungView.NextClick", "tap BewegungView.NextClick", "tap BewegungView.NextClick", "tap BewegungView.NextClick");
            Assert.Contains(ShortDate(4) + "\"", Screen);
            Assert.DoesNotContain("Gesamtmenge", Screen);

            // The calendar of the order's month: red open, green released, blue picked up, marked read in.
            AddKopf(5, 3, 1m, 1m);
            // Three steps back from T+4 return to T+1, so the calendar opens on tomorrow's month.
            Do("tap BewegungView.PreviousClick", "tap BewegungView.PreviousClick", "tap BewegungView.PreviousClick", "tap BewegungView.OnDateClick");
            Assert.Contains("== popup DatePicker_", Screen);
            // Cells with an empty day text are dropped before counting. 42 is six rows of seven
            // days.
            var l_days = Player.FindAll(typeof(DatePickerHolder)).Cast<DatePickerHolder>().Where(h => h.TextTag.text != "").ToList();
            Assert.Equal(42, l_days.Count);
            DateTime l_month = Server.Today.AddDays(1);
            // Today, tomorrow and T+2 are expected to carry blue, red and green status images.
            foreach ((int day, Color color) in new[] { (0, Color.blue), (1, Color.red), (2, Color.green) })
            {
                DateTime l_date = Server.Today.AddDays(day);
                // A day in a different month from tomorrow is skipped. For example, when tomorrow
                // is the 1st, today is skipped and only T+1 and T+2 are checked.
                if (l_date.Month != l_month.Month) continue;
                DatePickerHolder l_cell = l_days.First(h => h.getDatum() == l_date);
                Assert.True(l_cell.ImgStatus.gameObject.activeSelf);
                Assert.Equal(color, l_cell.ImgStatus.color);
            }
            if (Server.Today.AddDays(5).Month == l_month.Month)
                Assert.True(l_days.First(h => h.getDatum() == Server.Today.AddDays(5)).ImgStatus.gameObject.activeSelf);
            // T+4 has no head, so its cell shows no status image.
            Assert.False(l_days.First(h => h.getDatum() == Server.Today.AddDays(4)).ImgStatus.gameObject.activeSelf);

            string l_title = Player.Find<DatePickerCreator>().TextMMyyyy.text;
            Do("tap DatePickerCreator.showNextMonth");
            // The title uses the current culture's MMMM yyyy format. Paging forward also requests
            // the next month's heads, which the server log shows.
            Assert.Equal(l_month.AddMonths(1).ToString("MMMM yyyy"), Player.Find<DatePickerCreator>().TextMMyyyy.text);
            Assert.Contains(ServerLog, l => l.StartsWith("getBewegungKopfMonat#5 BEST-1001-K-" + l_month.AddMonths(1).ToString("MM.yyyy")));
            Do("tap DatePickerCreator.showPreviousMonth");
            // Paging back restores exactly the title read before.
            Assert.Equal(l_title, Player.Find<DatePickerCreator>().TextMMyyyy.text);

            // The index is counted over all holders, not over the filtered list, to match the #n
            // that addresses holders in the tap command.
            int l_pick = Player.FindAll(typeof(DatePickerHolder)).Cast<DatePickerHolder>().ToList().FindIndex(h => h.getDatum() == Server.Today.AddDays(3));
            Do("tap DatePickerHolder#" + l_pick + ".SelectedDate");
            Assert.DoesNotContain("== popup DatePicker_", Screen);
            Assert.Contains(ShortDate(3) + "\"", Screen);
            // T+3 has a stored order totalling 15.
            Assert.Contains("Gesamtmenge: \"15\"", Screen);
        }

        [Fact]
        public void J10_articles_taken_over_from_the_search_are_stored()
        {
            // Tomorrow's position of article 101 gets a comment before login. The end of the test
            // checks that the comment is not carried into a new order.
            lock (Server.Store.Sync) Pos(1, 101)["Kommentar"] = "Bitte gut durchbacken";
            OpenOrder();
            Do("tap BewegungView.AddPosClick");
            string l_screen = Screen;
            Assert.Contains("Title: \"Artikel suchen\"", l_screen);
            // Not orderable online (lead time, no online ordering) is not offered.
            Assert.DoesNotContain("Festtagsstollen", l_screen);
            Assert.DoesNotContain("Brötchentüte", l_screen);
            // 40 matches article 101's stored quantity in tomorrow's order.
            Assert.Contains("Menge: \"40\"", l_screen);

            string l_row = Row(103);
            // From 0, two plus presses give 10 and one minus gives 5, because article 103 steps by
            // 5 (see the last test). The number after '#' in the row name finds the same holder
            // for the check.
            Do("click " + l_row + ".Button", "click " + l_row + ".PlusButton", "click " + l_row + ".PlusButton", "click " + l_row + ".MinusButton");
            Assert.Equal("5", Player.Find<ContentArtikelHolder>(int.Parse(l_row.Split('#')[1])).Input.Text);
            Do("click " + l_row + ".BestellButton", "tap ArtikelSuchen.UbernahmeClick");

            Assert.Contains("Title: \"Bestellung\"", Screen);
            Assert.Contains("Bezeichnung: \"Laugenbrezel\"", Screen);
            // 55 plus the 5 taken over gives 60.
            Assert.Contains("Gesamtmenge: \"60\"", Screen);
            Assert.Equal(5m, (decimal)Pos(1, 103)["Menge"]);
            Assert.Equal(40m, (decimal)Pos(1, 101)["Menge"]);
            // Taking over from the search saves at once: the new position and the raised head
            // total are stored without leaving the order.
            Assert.Equal(60m, (decimal)Kopf(1)["Gesamtmenge"]);

            // The next order taken from the search does not carry the comment of that day's row.
            Do("tap BewegungView.NextClick", "tap BewegungView.NextClick", "tap BewegungView.NextClick", "tap BewegungView.AddPosClick", "press Nein");
            l_row = Row(101);
            Do("click " + l_row + ".Button", "type " + l_row + ".Input 5", "click " + l_row + ".BestellButton", "tap ArtikelSuchen.UbernahmeClick");
            Assert.Equal(5m, (decimal)Pos(4, 101)["Menge"]);
            // The comment on T+1's position of the same article must not appear here, and both
            // null and empty pass.
            Assert.True(string.IsNullOrEmpty((string)Pos(4, 101)["Kommentar"]));
        }

        [Fact]
        public void J11_quick_input_refuses_with_its_messages_and_changes_a_position()
        {
            lock (Server.Store.Sync)
            {
                // A ListSperre range from yesterday to T+4 blocks article 103 on tomorrow's order.
                Server.Store.Artikel.First(a => (int)a["ArtID"] == 103)["ListSperre"] = JArray.FromObject(new[] { new { gilt_ab = Day(-1), gilt_bis = Day(4) } });
                // The flag suffix maps the weekday to 1 for Monday through 7 for Sunday. Sunday is
                // DayOfWeek 0, so (0 + 6) % 7 + 1 = 7, and Monday gives (1 + 6) % 7 + 1 = 1.
                // Clearing tomorrow's flag means article 102 cannot be ordered for that day.
                Server.Store.Artikel.First(a => (int)a["ArtID"] == 102)["kz_lieftag" + (((int)Server.Today.AddDays(1).DayOfWeek + 6) % 7 + 1)] = false;
            }
            OpenOrder();
            Do("tap BewegungView.QuickAddPosClick");
            string[][] l_cases =
            {
                new[] { "999", "Artikel 999 nicht vorhanden!" },
                new[] { "103", "Der Artikel 103 ist bis " + Day(4) + " gesperrt!" },
                new[] { "102", "Der Artikel 102 kann für der " + ShortDate(1) + " nicht bestellt werden!" },
                new[] { "105", "Der Artikel 105 ist nicht online bestellbar!" },
            };
            foreach (string[] c in l_cases)
            {
                Do("type QuickInput.Artikel " + c[0]);
                Assert.Equal("popup Meldung: " + c[1], LastPopup);
                Do("press OK");
                // Each refusal empties the article field, so the next case types into a clean
                // input.
                Assert.Equal("", Player.Find<QuickInput>().Artikel.Text);
            }
            Do("type QuickInput.Artikel 101", "type QuickInput.Menge 7", "tap QuickInput.bestellClick");
            // 7 is not a multiple of article 101's unit of 5, so nothing changes in the order.
            Assert.Equal("popup Meldung: Der Artikel darf nur in Einheiten von 5 Stück bestellt werden.", LastPopup);
            Do("press OK", "type QuickInput.Menge 45", "tap QuickInput.bestellClick");
            Assert.Contains("Menge: \"45\"", Screen);
            // 45 replaces article 101's 40 instead of adding to it: 55 − 40 + 45 = 60.
            Assert.Contains("Gesamtmenge: \"60\"", Screen);
            Do("tap BewegungView.OnMainClick");
            // The store is checked after leaving the order, which sends the quick input's change.
            Assert.Equal(45m, (decimal)Pos(1, 101)["Menge"]);
        }

        [Fact]
        public void J12_a_changed_quantity_is_taken_over_on_question_and_saved_when_leaving()
        {
            OpenOrder();
            string l_row = Row(101);
            Do("click " + l_row + ".Button", "type " + l_row + ".Input 47", "click " + l_row + ".BestellButton");
            // 47 breaks article 101's unit of 5, and the row keeps its input open.
            Assert.Equal("popup Meldung: Falsche Liefereinheit (LE)! | Der Artikel darf nur in Einheiten von 5 Stück bestellt werden.", LastPopup);
            // Plus rounds the free value to the delivery unit first: 47 → 45 → 50.
            Do("press OK", "click " + l_row + ".PlusButton", "click " + Row(104) + ".Button");
            // Opening another row while row 101 holds a changed value asks whether to take that
            // value over.
            Assert.Equal("popup Meldung: Menge übernehmen | Sie haben die Menge von Artikel 101 auf Menge 50 geändert. Wollen Sie die Menge übernehmen?", LastPopup);
            Do("press Ja");
            Assert.Contains("Menge: \"50\"", Screen);
            // 55 − 40 + 50 = 65.
            Assert.Contains("Gesamtmenge: \"65\"", Screen);
            // Ja changes only the screen, and the store keeps 40 until the order is left.
            Assert.Equal(40m, (decimal)Pos(1, 101)["Menge"]);

            Do("tap BewegungView.OnMainClick");
            // Leaving writes both the position and the head's new total.
            Assert.Equal(50m, (decimal)Pos(1, 101)["Menge"]);
            Assert.Equal(65m, (decimal)Kopf(1)["Gesamtmenge"]);
        }

        [Fact]
        public void J13_a_swiped_position_comes_back_by_undo_and_is_gone_after_leaving()
        {
            OpenOrder();
            // A full swipe removes Rumkugel, article 104 with 15 pieces: 55 − 15 = 40.
            Do("swipe " + Row(104));
            Assert.DoesNotContain("Rumkugel", Screen);
            Assert.Contains("Gesamtmenge: \"40\"", Screen);
            Do("press Rückgängig");
            Assert.Contains("Rumkugel", Screen);
            Assert.Contains("Gesamtmenge: \"55\"", Screen);

            Do("swipe " + Row(104), "tap BewegungView.OnMainClick");
            // After leaving, the position is gone from the store, not set to zero.
            Assert.Null(Pos(1, 104));
            Assert.Equal(40m, (decimal)Kopf(1)["Gesamtmenge"]);

            // A position whose article is not in the catalogue is swiped away the same way.
            AddPos(1, 999, 5m);
            Do("click MainMenuView.BestButton");
            Do("swipe " + Row(999));
            // The total shown before the swipe is the stored head total of 40, which AddPos left
            // unchanged. Removing the 5 pieces gives 35.
            Assert.Contains("Gesamtmenge: \"35\"", Screen);
            Do("tap BewegungView.OnMainClick");
            Assert.Null(Pos(1, 999));
        }

        [Fact]
        public void J16_release_from_the_cart_asks_below_the_minimum_order_value()
        {
            OpenOrder();
            // After Rumkugel is swiped, the cart shows the Brötchen group and no Konditorei group.
            Do("swipe " + Row(104), "tap BewegungView.OnWarenKorbClick");
            string l_screen = Screen;
            Assert.Contains("== view WarenkorbView ==", l_screen);
            Assert.Contains("Title: \"Brötchen\"", l_screen);
            Assert.DoesNotContain("Konditorei", l_screen);
            Assert.Contains("Lab_info1: \"Bestellung ist heute bis 23:59 Uhr möglich.\"", l_screen);
            // 14 is formatted with N2 in the current culture, so the expected text follows the
            // machine's decimal separator.
            Assert.Contains("Lab_info2: \"Gesamtmenge: 40  Gesamtwert: " + 14m.ToString("N2") + "€\"", l_screen);

            Do("tap WarenkorbView.FreigebenClick");
            // The remaining value of 14 is below the minimum of 25, so release asks before going
            // ahead.
            Assert.Equal("popup Meldung: Mindestbestellwert nicht erreicht!  | Mindestbestellwert (25 €) nicht erreicht. Wollen Sie trotzdem die Bestellung freigeben?", LastPopup);
            Do("press Nein");
            Assert.Contains("Button_freigabe: [button]", Screen);
            // Nein leaves the head at status 0 and keeps the release button.
            Assert.Equal(0, (int)Kopf(1)["Status"]);

            Do("tap WarenkorbView.FreigebenClick", "press Ja");
            Assert.Contains("Lab_info0: \"Bestellung ist freigegeben.\"", Screen);
            Assert.DoesNotContain("Button_freigabe", Screen);
            // Releasing also saves the earlier swipe: the status becomes 1 and position 104 is
            // gone from the store.
            Assert.Equal(1, (int)Kopf(1)["Status"]);
            Assert.Null(Pos(1, 104));

            Do("tap WarenkorbView.closeClick", "click " + Row(101) + ".Button");
            // A released order refuses to open a row for editing.
            Assert.StartsWith("popup Meldung: Die Bestellung ist gesperrt! | Die Bestellung ist schon freigegeben.", LastPopup);
            Do("press OK", "tap BewegungView.OnMainClick");
            // The menu's open-order counter disappears once tomorrow's order is released.
            Assert.DoesNotContain("Anzahl_Best_text", Screen);
        }

        [Fact]
        public void J23_article_details_open_from_a_position_by_its_info_button_and_its_menu()
        {
            OpenOrder();
            // The info button on Rumkugel's row opens the article view directly.
            Do("click " + Row(104) + ".InfoButton");
            Assert.Contains("== view ArtikelView ==", Screen);
            Assert.Contains("Bezeichnung: \"Rumkugel\"", Screen);
            Do("tap ArtikelView.closeButtonClick");
            Assert.Contains("== view BewegungView ==", Screen);

            string l_row = Row(101);
            // A half swipe reveals Button2 on the SwipeToDelete holder with the same index, and
            // that button opens the position menu. Its ArtInfoButton opens the same article view.
            Do("swipe " + l_row + " half", "click " + l_row.Replace("ContentArtikelHolder", "SwipeToDelete") + ".Button2", "click PosOptions.ArtInfoButton");
            Assert.Contains("== view ArtikelView ==", Screen);
            Assert.Contains("Zutatenliste", Screen);
            Assert.Contains("Bezeichnung: \"Weizenbrötchen\"", Screen);
        }

        [Fact]
        public void J24_the_comment_of_a_delivery_notice_row_is_changed_and_saved_with_it()
        {
            Login();
            Do("click MainMenuView.EliefButton");
            string l_row = Row(102);
            // The same half-swipe path is used here on today's ELIEF list, reaching the comment
            // editor from the position menu.
            Do("swipe " + l_row + " half", "click " + l_row.Replace("ContentArtikelHolder", "SwipeToDelete") + ".Button2", "click PosOptions.KommentarButton");
            Assert.Contains("Kommentar: [input] \"Zwei Brote waren angebrochen\"", Screen);
            Do("type BeweKommentar.Kommentar Drei Brote waren angebrochen", "press Speichern", "tap BewegungView.OnMainClick");
            // Pos with the ELIEF kind reads today's position of article 102, which now holds the
            // edited comment.
            Assert.Equal("Drei Brote waren angebrochen", (string)Pos(0, 102, "ELIEF")["Kommentar"]);
        }

        [Fact]
        public void Input_rules_deadline_release_delivery_day_block_and_catalogue()
        {
            // An open order on T+4 (deadline T+3) with an article blocked until T+4, one not
            // delivered on that weekday, one not orderable online and one not in the catalogue.
            AddKopf(4, 0, 4m, 5m);
            // Each article gets quantity 1 on T+4. The head total of 4 passed to AddKopf matches
            // the four positions.
            foreach (int l_art in new[] { 102, 103, 105, 106 })
                AddPos(4, l_art, 1m);
            lock (Server.Store.Sync)
                Server.Store.Artikel.First(a => (int)a["ArtID"] == 102)["kz_lieftag" + (((int)Server.Today.AddDays(4).DayOfWeek + 6) % 7 + 1)] = false;
            OpenOrder();

            // Today's order is past its deadline; the order of T+2 is released.
            Do("tap BewegungView.PreviousClick", "click " + Row(101) + ".Button");
            Assert.Equal("popup Meldung: Die Bestellung ist nicht mehr möglich! | Eine Bestellung ist für diesen Tag nicht mehr möglich da die Bestellfrist abgelaufen ist.\nSiehe auch Bestellfristen.", LastPopup);
            // Two steps from today reach T+2, which already holds a released order.
            Do("press OK", "tap BewegungView.NextClick", "tap BewegungView.NextClick", "click " + Row(101) + ".Button");
            Assert.StartsWith("popup Meldung: Die Bestellung ist gesperrt!", LastPopup);
            // On the released order, swiping and adding are both refused. Rumkugel stays listed
            // and the search does not open.
            Do("press OK", "swipe " + Row(101), "tap BewegungView.AddPosClick");
            Assert.StartsWith("popup Meldung: Die Bestellung ist gesperrt!", LastPopup);
            Assert.Contains("Rumkugel", Screen);
            Assert.DoesNotContain("== view ArtikelSuchen ==", Screen);

            // Two more steps reach T+4 with the prepared positions.
            Do("press OK", "tap BewegungView.NextClick", "tap BewegungView.NextClick");
            string[][] l_cases =
            {
                new[] { "103", "Artikel gesperrt | Der Artikel 103 ist bis " + Day(4) + " gesperrt!" },
                new[] { "102", "Der Artikel 102 kann für der " + ShortDate(4) + " nicht bestellt werden!" },
                new[] { "105", "Der Artikel 105 ist nicht online bestellbar!" },
                new[] { "106", "Artikel 106 nicht vorhanden!" },
            };
            foreach (string[] c in l_cases)
            {
                // Rows are found by article ID, so the test does not depend on the order of the
                // list.
                string l_row = Row(int.Parse(c[0]));
                Do("click " + l_row + ".Button");
                // The refused row before still holds 0, so closing it asks; it keeps its quantity.
                if (c[0] != "103") Do("press Nein");
                // Each case types 2, which that article's own check refuses.
                Do("type " + l_row + ".Input 2", "click " + l_row + ".BestellButton");
                Assert.Equal("popup Meldung: " + c[1], LastPopup);
                Do("press OK");
                // After the refusal, the row's input goes back to 0 and not to the typed 2.
                Assert.Equal("0", Player.Find<ContentArtikelHolder>(int.Parse(l_row.Split('#')[1])).Input.Text);
            }
            // Zero is always accepted (a row without a catalogue article closes without asking).
            Do("click " + Row(103) + ".Button", "type " + Row(103) + ".Input 0", "click " + Row(103) + ".BestellButton");
            // Setting article 103 from 1 to 0 lowers the total from 4 to 3.
            Assert.Contains("Gesamtmenge: \"3\"", Screen);
        }

        [Fact]
        public void Slip_a_day_without_ordering_says_so_instead_of_a_passed_deadline()
        {
            OpenOrder();
            // Four steps from tomorrow reach T+5.
            Do("tap BewegungView.NextClick", "tap BewegungView.NextClick", "tap BewegungView.NextClick", "tap BewegungView.NextClick");
            Assert.Contains("Info: \"Bestellung ist für " + ShortDate(5) + " nicht möglich.\"", Screen);
        }

        [Fact]
        public void Slip_quick_input_adds_an_article_typed_over_a_position_and_checks_blocks_on_the_orders_day()
        {
            OpenOrder();
            Do("tap BewegungView.QuickAddPosClick", "type QuickInput.Artikel 104");
            // Typing article 104, which is already in the order, fills the quantity field with its
            // 15.
            Assert.Equal("15", Player.Find<QuickInput>().Menge.Text);
            // Typing 102 over it switches the article. The total grows by 3, from 55 to 58, and
            // 104 keeps its 15 in the store.
            Do("type QuickInput.Artikel 102", "type QuickInput.Menge 3", "tap QuickInput.bestellClick");
            Assert.Contains("Gesamtmenge: \"58\"", Screen);
            Do("tap BewegungView.OnMainClick");
            Assert.Equal(3m, (decimal)Pos(1, 102)["Menge"]);
            Assert.Equal(15m, (decimal)Pos(1, 104)["Menge"]);

            // Laugenbrezel 103 is blocked from T+2 to T+4, not today; the empty order first offers a favourite list.
            Do("click MainMenuView.BestButton", "tap BewegungView.NextClick", "tap BewegungView.NextClick", "tap BewegungView.NextClick",
               "tap BewegungView.QuickAddPosClick", "press Nein", "type QuickInput.Artikel 103");
            Assert.Equal("popup Meldung: Der Artikel 103 ist bis " + Day(4) + " gesperrt!", LastPopup);
            Do("press OK");
            // The refused article number is cleared from the field.
            Assert.Equal("", Player.Find<QuickInput>().Artikel.Text);
        }

        [Fact]
        public void Slip_keys_act_on_the_open_search_row_after_the_sort_order_changed()
        {
            OpenOrder();
            // Sorting by ID descending reorders the rows, so the row of article 103 and its holder
            // are looked up only after the search opens.
            Do("tap BewegungView.HeaderOptionsClick", "tap KopfOptions.SortClick", "tap BeweSort.ButtonClick ID_DESC", "tap BeweSort.OKClick",
               "tap BewegungView.AddPosClick");
            string l_row = Row(103);
            var l_holder = Player.Find<ContentArtikelHolder>(int.Parse(l_row.Split('#')[1]));
            // With the row open, each UpArrow raises the input by article 103's step of 5, so two
            // presses give 10.
            Do("click " + l_row + ".Button", "key UpArrow", "key UpArrow");
            Assert.Equal("10", l_holder.Input.Text);
            Do("key Return");
            // Return confirms the input into the row's shown quantity.
            Assert.Equal("10", l_holder.Menge.text);
        }
    }
}
