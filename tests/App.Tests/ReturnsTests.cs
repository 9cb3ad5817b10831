/*
 * Covers returns (RET), ELIEF corrections and the delivery overview for baecker1, comparing the
 * on-screen list with the server store. Rows reads the visible holders of BewegungView's content
 * list into one string. StoredPos builds the same ArtID=Menge shape from stored positions whose ID
 * starts with a head ID, so one assertion can compare screen and store. Rows keeps the screen
 * order while StoredPos sorts by article ID, so the same positions can appear in different orders.
 * The tests open each list with BewegungView.openBewe and step through days with the arrow
 * commands.
 */
using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityPlayer;
using Xunit;

namespace App.Tests
{
    /// <summary>J25 returns, J26 delivery-notice corrections, J27 delivery overview (baecker1).</summary>
    public class ReturnsTests : AppTest
    {
        /// <summary>The list's visible rows, "ArtID=Menge" (with Menge2/Menge3 for corrections).</summary>
        static string Rows(bool p_elief = false)
        {
            // Inactive holders and holders with an empty article ID are skipped, and an empty list
            // gives an empty string. With p_elief, each entry reads like 102=4/4/5.
            return string.Join(" ", BewegungView.Instance.ContentList.Cast<UnityEngine.Transform>()
                .Select(t => t.GetComponent<ContentArtikelHolder>())
                .Where(h => h.gameObject.activeSelf && h.Art_id.text != "")
                .Select(h => h.Art_id.text + "=" + h.Menge.text + (p_elief ? "/" + h.Menge2.text + "/" + h.Menge3.text : "")));
        }

        /// <summary>The stored positions of a head, "ArtID=Menge" by article.</summary>
        string StoredPos(string p_kopfId)
        {
            // The '-' after the head ID stops IDs that merely share the same beginning from
            // matching. Casting Menge to double prints a whole quantity such as 3 without
            // decimals.
            lock (Server.Store.Sync)
                return string.Join(" ", Server.Store.BewePos.Where(p => ((string)p["ID"]).StartsWith(p_kopfId + "-"))
                    .OrderBy(p => (int)p["ArtID"]).Select(p => p["ArtID"] + "=" + (double)p["Menge"]));
        }

        [Fact]
        public void J25_returns_of_today_are_entered_changed_released_reopened_and_deleted()
        {
            Login();
            string l_id = "RET-1001-K-" + Day(0);
            // openBewe RET opens today's returns directly, without going through the menu button.
            Do("tap BewegungView.openBewe RET");
            Assert.Contains("Title: \"Retouren für\"", Screen);
            // No return is stored for today at the start.
            Assert.Equal("", Rows());

            // The search offers only articles that allow returns.
            Do("tap BewegungView.AddPosClick");
            Assert.Contains("Roggenbrot 750 g", Screen);
            Assert.DoesNotContain("Laugenbrezel", Screen);
            Do("click " + Row(102) + ".Button", "type " + Row(102) + ".Input 3", "click " + Row(102) + ".BestellButton",
               "tap ArtikelSuchen.UbernahmeClick");
            // Taking over from the search stores the position at once.
            Assert.Equal("102=3", StoredPos(l_id));

            // Quick input: an article without returns is refused, one with returns is added.
            Do("tap BewegungView.QuickAddPosClick", "type QuickInput.Artikel 103");
            Assert.Equal("popup Meldung: Retouren für Artikel 103 sind nicht online erlaubt!", LastPopup);
            Do("press OK", "type QuickInput.Artikel 101", "type QuickInput.Menge 7", "tap QuickInput.bestellClick");
            // Rows keeps screen order, so the newly added 101 follows 102.
            Assert.Equal("102=3 101=7", Rows());

            // Change by the row (+ steps by 1 in returns), remove by swiping.
            Do("click " + Row(102) + ".Button", "click " + Row(102) + ".PlusButton", "click " + Row(102) + ".BestellButton",
               "swipe " + Row(101));
            // 102 went from 3 to 4 and 101 was swiped away, which leaves a total of 4.
            Assert.Equal("102=4", Rows());
            Assert.Contains("Gesamtmenge: \"4\"", Screen);

            // Release through the cart.
            Do("tap BewegungView.OnWarenKorbClick");
            // The cart title carries today's date.
            Assert.Contains("Title: \"Retouren für " + ShortDate(0) + "\"", Screen);
            Do("tap WarenkorbView.FreigebenClick");
            Assert.Contains("Lab_info0: \"Retouren sind freigegeben.\"", Screen);
            // Release needs no confirmation here, and the status is 1 right after FreigebenClick.
            Assert.Equal(1, (int)StoredKopf(l_id)["Status"]);
            // Only 102=4 is stored, so the swipe of 101 was sent by the time of the release.
            Assert.Equal("102=4", StoredPos(l_id));

            // Reopen through the header menu.
            Do("tap WarenkorbView.closeClick", "tap BewegungView.HeaderOptionsClick", "tap KopfOptions.reOpenBeweClick");
            // Reopening a released return first shows the lock popup, and Ja sets the status back
            // to 0.
            Assert.StartsWith("popup Meldung: Die Retoure ist gesperrt! | Die Retoure ist schon freigegeben.", LastPopup);
            Do("press Ja");
            Assert.Equal(0, (int)StoredKopf(l_id)["Status"]);

            // Delete: the head and its positions go, the list and its totals are empty.
            Do("tap BewegungView.HeaderOptionsClick", "tap KopfOptions.DeleteClick");
            Assert.Equal("popup Meldung: Löschen | Wollen Sie die Retouren wirklich löschen?", LastPopup);
            Do("press Ja");
            // StoredKopf gives null once the head is deleted.
            Assert.Null(StoredKopf(l_id));
            Assert.Equal("", StoredPos(l_id));
            Assert.Equal("", Rows());
            Assert.DoesNotContain("Gesamtmenge", Screen);
        }

        [Fact]
        public void J25_returns_are_locked_for_a_future_day_and_before_the_return_window()
        {
            Login();
            Do("tap BewegungView.openBewe RET", "tap BewegungView.NextClick", "tap BewegungView.AddPosClick");
            // Returns for tomorrow cannot be entered yet, and the list stays open behind the
            // popup.
            Assert.Equal("popup Meldung: Die Retoure ist gesperrt! | Eine Retourenerfassung ist noch nicht möglich.", LastPopup);
            Assert.Contains("== view BewegungView ==", Screen);

            // AnzahlTagRet 3: three days back is the last open day, four days back is locked.
            Do("press OK");
            // Four steps back from tomorrow reach T−3.
            for (int i = 0; i < 4; i++) Do("tap BewegungView.PreviousClick");
            Do("tap BewegungView.AddPosClick");
            Assert.Contains("== view ArtikelSuchen ==", Screen);
            // Closing the search and stepping back once more reaches T−4.
            Do("tap ArtikelSuchen.UbernahmeClick", "tap BewegungView.PreviousClick", "tap BewegungView.AddPosClick");
            Assert.Equal("popup Meldung: Die Retoure ist gesperrt! | Eine Retourenerfassung ist nicht mehr möglich. Bitte setzen Sie sich mit ihrem Lieferanten in Verbindung.", LastPopup);
            // The search did not open.
            Assert.DoesNotContain("ArtikelSuchen", Screen);
        }

        [Fact]
        public void J25_a_return_the_supplier_has_taken_over_is_no_longer_editable()
        {
            // Yesterday's open return, taken over by the supplier (ConnectStatus 2).
            lock (Server.Store.Sync) StoredKopf("RET-1001-K-" + Day(-1))["ConnectStatus"] = 2;
            Login();
            Do("tap BewegungView.openBewe RET", "tap BewegungView.PreviousClick");
            Do("click " + Row(101) + ".Button");
            Assert.Equal("popup Meldung: Die Retoure ist gesperrt! | Eine Retourenerfassung ist nicht mehr möglich. Bitte setzen Sie sich mit ihrem Lieferanten in Verbindung.", LastPopup);
            // The first row's input panel stays closed after the refusal.
            Assert.False(BewegungView.Instance.ContentList.GetChild(0).GetComponent<ContentArtikelHolder>().InputPanel.activeSelf);
            Do("press OK", "swipe " + Row(101));
            // The swipe has no effect, and 101 still holds 5.
            Assert.Equal("101=5", Rows());
            Do("tap BewegungView.OnWarenKorbClick");
            // The cart offers no release button for this return.
            Assert.DoesNotContain("Button_freigabe", Screen);
        }

        [Fact]
        public void J26_todays_delivery_notice_is_corrected_and_released_and_the_menu_counts_it()
        {
            Login();
            string l_id = "ELIEF-1001-K-" + Day(0);
            // No corrected notice is counted before any change.
            Assert.DoesNotContain("Anzahl_elief_text", Screen);
            Do("tap BewegungView.openBewe ELIEF");
            Assert.Contains("Title: \"Lieferavis Korrekturen\"", Screen);
            // Corrected, delivered and ordered quantities.
            Assert.Equal("102=4/4/5 101=20/20/20", Rows(true));

            Do("click " + Row(101) + ".Button", "type " + Row(101) + ".Input 18", "click " + Row(101) + ".BestellButton");
            Do("tap BewegungView.QuickAddPosClick", "type QuickInput.Artikel 103");
            // Article 103 is not in today's notice, so quick input asks before adding it, and Nein
            // adds nothing.
            Assert.Equal("popup Meldung: Artikel nicht im Lieferavis | Der Artikel 103 befindet sich nicht im Lieferavis! Wollen Sie ihn trotzdem erfassen?", LastPopup);
            // Tapping quick input again closes it. Swiping 102 then sets its corrected quantity to
            // 0 instead of removing the row.
            Do("press Nein", "tap BewegungView.QuickAddPosClick", "swipe " + Row(102));
            Assert.Equal("102=0/4/5 101=18/20/20", Rows(true));
            // The total counts corrected quantities only: 18 + 0 = 18.
            Assert.Contains("Gesamtmenge: \"18\"", Screen);

            // The cart saves the changes; back in the menu the changed notice is counted.
            Do("tap BewegungView.OnWarenKorbClick");
            // Opening the cart saves both rows: 101 as 18 and 102 as 0, listed by article ID.
            Assert.Equal("101=18 102=0", StoredPos(l_id));
            Do("tap WarenkorbView.closeClick", "tap BewegungView.OnMainClick");
            // The menu now counts one changed notice.
            Assert.Contains("Anzahl_elief_text: \"1\"", Screen);

            Do("tap BewegungView.openBewe ELIEF", "tap BewegungView.OnWarenKorbClick");
            Assert.Contains("Lab_info1: \"Lieferavis ist Heute bis 23:59 Uhr möglich.\"", Screen);
            Do("tap WarenkorbView.FreigebenClick");
            // Release sets the stored status to 1.
            Assert.Equal(1, (int)StoredKopf(l_id)["Status"]);
            Do("tap WarenkorbView.closeClick", "tap BewegungView.OnMainClick");
            // The menu no longer counts the notice once it is released.
            Assert.DoesNotContain("Anzahl_elief_text", Screen);
        }

        [Fact]
        public void J26_corrections_are_locked_after_the_suppliers_time_and_on_other_days()
        {
            // With MaxEliefUhrzeit at 00:00, today's notice is refused with the same message as
            // other days.
            lock (Server.Store.Sync) Server.Store.Suppliers[0]["MaxEliefUhrzeit"] = "00:00";
            Login();
            const string l_nurLiefertag = "popup Meldung: Bearbeitung gesperrt! | Eine Lieferavis kann nur am Liefertag bearbeitet werden.\nBitte setzen Sie sich mit ihrem Lieferanten in Verbindung.";
            Do("tap BewegungView.openBewe ELIEF");
            Do("click " + Row(101) + ".Button");
            Assert.Equal(l_nurLiefertag, LastPopup);
            // Yesterday's notice gives the same refusal through quick input.
            Do("press OK", "tap BewegungView.PreviousClick", "tap BewegungView.QuickAddPosClick");
            Assert.Equal(l_nurLiefertag, LastPopup);
            Do("press OK", "tap BewegungView.NextClick", "tap BewegungView.NextClick", "tap BewegungView.QuickAddPosClick");
            // Tomorrow has no notice yet, so a different reason is shown.
            Assert.Equal("popup Meldung: Bearbeitung gesperrt! | Für diesen Liefertag ist noch kein Lieferavis vorhanden.", LastPopup);
        }

        [Fact]
        public void J27_delivery_overview_per_group_and_article_by_day()
        {
            Login();
            // Show opens the overview on today, whose order is marked as picked up.
            Do("tap LieferuebersichtView.Show");
            string l_screen = Screen;
            Assert.Contains("Info: \"Bestellung ist abgeholt.\"", l_screen);
            // Group rows and article rows: ordered, KK, returned, delivered.
            Assert.Contains("Title: \"Brötchen\"\n          BestMenge: \"20\"\n          KKMenge: \"5\"\n          RetourMenge: \"0\"\n          ELiefMenge: \"20\"", l_screen.Replace("\r", ""));
            Assert.Contains("Title: \"Roggenbrot 750 g\"\n          BestMenge: \"5\"\n          KKMenge: \"0\"\n          RetourMenge: \"1\"\n          ELiefMenge: \"4\"", l_screen.Replace("\r", ""));
            Assert.Contains("Info3: \"Gesamt Retouremenge: 1  Wert: 2.90€\"", l_screen);
            // 24 = 20 + 4 delivered pieces.
            Assert.Contains("Info4: \"Gesamt Liefermenge: 24  Wert: 18.60€\"", l_screen);

            // A group row folds its articles; expand/collapse folds all.
            Do("click ContentLieferUbHolder#0.Button");
            Assert.DoesNotContain("Roggenbrot", Screen);
            Assert.Contains("Weizenbrötchen", Screen);
            // The first press folds every group, and the second press unfolds them all again.
            Do("tap LieferuebersichtView.ExpandAllClick");
            Assert.DoesNotContain("Weizenbrötchen", Screen);
            Do("tap LieferuebersichtView.ExpandAllClick");
            Assert.Contains("Roggenbrot", Screen);

            Do("tap LieferuebersichtView.PreviousClick");
            // Yesterday has no order.
            Assert.Contains("Info: \"Keine Bestellung vorhanden.\"", Screen);
            Do("tap LieferuebersichtView.NextClick", "tap LieferuebersichtView.NextClick");
            Assert.Contains("Info: \"Bestellung ist noch offen.\"", Screen);
            // Two steps from yesterday reach tomorrow's open order of 55 pieces.
            Assert.Contains("Info2: \"Gesamt Bestellmenge: 55  Wert: 26.00€\"", Screen);

            // The calendar: a picked day is shown.
            int l_offset = DateTime.Today.Day > 1 ? -1 : 1;
            Do("tap LieferuebersichtView.OnDateClick");
            // The index is counted over all holders, to match the #n used by the tap command.
            int l_cell = Player.FindAll(typeof(DatePickerHolder)).Cast<DatePickerHolder>().ToList().FindIndex(h => h.getDatum() == DateTime.Today.AddDays(l_offset));
            Do("tap DatePickerHolder#" + l_cell + ".SelectedDate");
            Assert.Contains("Datum: \"" + Utils.getTagBez(DateTime.Today.AddDays(l_offset).DayOfWeek) + " " + ShortDate(l_offset) + "\"", Screen);
            Do("tap LieferuebersichtView.zurueckClick");
            Assert.Contains("== view MainMenuView ==", Screen);
        }
    }
}
