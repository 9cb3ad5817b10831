using ServerStandIn;
using UnityPlayer;
using Xunit;

namespace App.Tests
{
    /// <summary>J31–J33: favourite lists, their contents, the standing orders.</summary>
    public class FavoriteTests : AppTest
    {
        /// <summary>
        /// Compares the IndexOf of each text with that of the text before it, so only first
        /// occurrences count and the loop starts at index 1. The failure message names the pair and
        /// carries the whole screen.
        /// </summary>
        static void InOrder(string p_screen, params string[] p_texts)
        {
            for (int i = 1; i < p_texts.Length; i++)
                Assert.True(p_screen.IndexOf(p_texts[i - 1]) < p_screen.IndexOf(p_texts[i]), p_texts[i - 1] + " before " + p_texts[i] + "\n" + p_screen);
        }

        [Fact]
        public void J31_lists_created_renamed_copied_reordered_and_deleted_are_on_the_server_at_the_next_start()
        {
            Login();
            // Sonntag is created as a new list. The second swipe button on row 0 then opens the
            // rename prompt, which the next assert shows to be for Wochentags.
            Do("tap FavoriteKopfView.showFavorite FAV",
               "tap FavoriteKopfView.addNewFavoriteClick", "type NeuFavorite.Name Sonntag", "press Erstellen",
               "click SwipeToDelete#0.Button2", "press Umbenennen");
            Assert.StartsWith("popup NewFavorite: Favoritenliste Wochentags Umbenennen", LastPopup);
            // After the rename, the second button on row 1 with Kopieren creates a copy of that
            // row's list named Kopie.
            Do("type NeuFavorite.Name Werktags", "press Umbenennen",
               "click SwipeToDelete#1.Button2", "press Kopieren", "type NeuFavorite.Name Kopie", "press Erstellen");
            Assert.Equal("popup QuickInfo: Favoritenliste wurde erfolgreich erstellt", LastPopup);
            // The renamed list keeps its place, and the new list and the copy are appended after
            // the existing ones.
            InOrder(Screen, "\"Werktags\"", "\"Wochenende\"", "\"Sonntag\"", "\"Kopie\"");

            // Sort mode: the copy (4th row) is dragged above the first.
            Do("tap FavoriteKopfView.FavoriteSortClick", "drag ContentFavoriteKopfHolder#3 450", "tap FavoriteKopfView.FavoriteSortClick");
            // The copy's head ID ends in K-4 because it is the fourth list. After the drag it is
            // stored with sequenz 0, the top position.
            Assert.Equal("0", Stored(s => s.FFMengeKopf, k => Store.Get(k, "ID") == "FAV-1001-K-4").Value<string>("sequenz"));

            // Delete with undo; the undo prompt goes by itself, and the server delete waits for leaving the view.
            Do("swipe ContentFavoriteKopfHolder#2.Button", "press Rückgängig", "swipe ContentFavoriteKopfHolder#1.Button", "wait 3.5");
            Assert.DoesNotContain("popup Del_Undo", Screen);
            Assert.DoesNotContain("\"Wochenende\"", Screen);
            // Wochenende is gone from the screen, but its head K-2 is still on the server.
            Assert.NotNull(Stored(s => s.FFMengeKopf, k => Store.Get(k, "ID") == "FAV-1001-K-2"));
            // Escape leaves for the main menu, and leaving the view is what sends the pending
            // delete.
            Do("key Escape");
            Assert.Contains("== view MainMenuView ==", Screen);
            Assert.Null(Stored(s => s.FFMengeKopf, k => Store.Get(k, "ID") == "FAV-1001-K-2"));

            // Rebuilding the scene and logging in again means the list order, names and contents
            // below come from the server.
            BuildScene();
            Login();
            Do("tap FavoriteKopfView.showFavorite FAV");
            string l_screen = Screen;
            InOrder(l_screen, "\"Kopie\"", "\"Werktags\"", "\"Sonntag\"");
            Assert.DoesNotContain("\"Wochenende\"", l_screen);
            // The copy carries the source's positions: Roggenbrot 6 + Rumkugel 2.
            InOrder(l_screen, "\"Kopie\"", "Menge: \"8\"", "\"Werktags\"");
            // Position IDs append the article number to the head ID, so K-4-102 is the copy's
            // Roggenbrot row.
            Assert.Equal(6m, Stored(s => s.FFMengePos, p => Store.Get(p, "ID") == "FAV-1001-K-4-102").Value<decimal>("Menge"));
        }

        [Fact]
        public void J32_quantities_added_and_removed_articles_and_totals_are_stored_when_leaving()
        {
            Login();
            Do("tap FavoriteKopfView.showFavorite FAV", "click ContentFavoriteKopfHolder#0.Button");
            Assert.Contains("Title: \"Wochentags\"", Screen);

            // Laugenbrezel (row 0) comes in delivery units of 5.
            Do("click ContentFavoritePosHolder#0.Button", "type ContentFavoritePosHolder#0.Input 12", "click ContentFavoritePosHolder#0.BestellButton");
            // A quantity of 12 is not a multiple of the delivery unit 5, so it is refused with
            // this message.
            Assert.Equal("popup Meldung: Falsche Liefereinheit (LE)! | Der Artikel darf nur in Einheiten von 5 Stück bestellt werden.", LastPopup);
            // After OK, 15 passes the same check.
            Do("press OK", "type ContentFavoritePosHolder#0.Input 15", "click ContentFavoritePosHolder#0.BestellButton");

            // Add Rumkugel through the search.
            Do("tap FavoritePosView.AddPosClick", "type ArtikelSuchen.SearchField Rumkugel", "click ContentArtikelHolder#0.Button",
               "type ContentArtikelHolder#0.Input 3", "click ContentArtikelHolder#0.BestellButton", "tap ArtikelSuchen.UbernahmeClick");
            // The added Rumkugel lands between the existing rows, in alphabetical order.
            InOrder(Screen, "\"Laugenbrezel\"", "\"Rumkugel\"", "\"Weizenbrötchen\"");

            // Remove with undo, then remove Weizenbrötchen.
            Do("swipe ContentFavoritePosHolder#0.Button", "press Rückgängig", "swipe ContentFavoritePosHolder#2.Button");
            string l_screen = Screen;
            Assert.Contains("\"Laugenbrezel\"", l_screen);
            Assert.DoesNotContain("\"Weizenbrötchen\"", l_screen);

            Do("tap FavoritePosView.ShowGesamtClicked");
            l_screen = Screen;
            // 15 Laugenbrezel plus 3 Rumkugel gives 18.
            Assert.Contains("Info: \"Gesamtmenge: 18", l_screen);
            InOrder(l_screen, "Title: \"Brötchen\"", "Title: \"Laugenbrezel\"", "Title: \"Konditorei\"", "Title: \"Rumkugel\"");
            // After this tap the group rows are hidden, so Rumkugel no longer appears.
            Do("tap FavoriteGesamtView.ExpandAllClick");
            Assert.DoesNotContain("\"Rumkugel\"", Screen);

            // Backing out of both views is what stores the quantities and the head total checked
            // below.
            Do("tap FavoriteGesamtView.ZuruckClick", "tap FavoritePosView.ZuruekClick");
            Assert.Contains("Menge: \"18\"", Screen);
            Assert.Equal(15m, Stored(s => s.FFMengePos, p => Store.Get(p, "ID") == "FAV-1001-K-1-103").Value<decimal>("Menge"));
            Assert.Equal(3m, Stored(s => s.FFMengePos, p => Store.Get(p, "ID") == "FAV-1001-K-1-104").Value<decimal>("Menge"));
            // Article 101 (Weizenbrötchen) was removed, so its position is deleted from the
            // server.
            Assert.Null(Stored(s => s.FFMengePos, p => Store.Get(p, "ID") == "FAV-1001-K-1-101"));
            Assert.Equal(18m, Stored(s => s.FFMengeKopf, k => Store.Get(k, "ID") == "FAV-1001-K-1").Value<decimal>("Gesamtmenge"));
        }

        [Fact]
        public void J31_a_list_clicked_after_another_was_swiped_away_opens_with_its_own_head()
        {
            Login();
            // After row 0 is swiped away and the wait has passed, the list that was row 1
            // (Wochenende) moves up to row 0.
            Do("tap FavoriteKopfView.showFavorite FAV", "swipe ContentFavoriteKopfHolder#0.Button", "wait 3.5", "click ContentFavoriteKopfHolder#0.Button");
            Assert.Contains("Title: \"Wochenende\"", Screen);
            // The open position view must hold the head of the list it shows, K-2, and not the
            // head of the row that was swiped away.
            Assert.Equal("FAV-1001-K-2", FavoritePosView.Instance.getKopf().ID);
        }

        [Fact]
        public void J33_standing_orders_are_read_only_and_a_favourites_user_after_them_keeps_his_add_and_sort_buttons()
        {
            // Under the store's Sync lock, the user's KZChangePassword flag is cleared so the
            // login does not stop at the password change.
            lock (Server.Store.Sync) Store.Set(Server.Store.FindUser("filiale2"), "KZChangePassword", false);
            Login("filiale2", "Filiale2024");
            Do("tap FavoriteKopfView.showFavorite FBEST");
            string l_screen = Screen;
            Assert.Contains("Title: \"Festbestellung\"", l_screen);
            InOrder(l_screen, "\"Montag\"", "\"Freitag\"", "\"Samstag\"");
            // In standing-order mode the list view shows neither the add button nor the sort
            // button.
            Assert.DoesNotContain("AddNewFavorite", l_screen);
            Assert.DoesNotContain("FavoriteSortButton", l_screen);

            // No swipe-delete of a standing order or of its positions, no editing of a quantity.
            Do("swipe ContentFavoriteKopfHolder#5.Button");
            Assert.DoesNotContain("popup Del_Undo", Screen);
            // Row 5 opens the Samstag standing order.
            Do("click ContentFavoriteKopfHolder#5.Button");
            l_screen = Screen;
            Assert.Contains("Title: \"Samstag\"", l_screen);
            InOrder(l_screen, "\"Roggenbrot 750 g\"", "Menge: \"6\"", "\"Weizenbrötchen\"", "Menge: \"60\"");
            Assert.DoesNotContain("AddPosButton", l_screen);
            Do("click ContentFavoritePosHolder#0.Button", "swipe ContentFavoritePosHolder#0.Button");
            // The tap on the row does not activate the quantity input panel.
            Assert.False(Player.Find<ContentFavoritePosHolder>().InputPanel.activeSelf);
            l_screen = Screen;
            Assert.Contains("\"Roggenbrot 750 g\"", l_screen);
            Assert.DoesNotContain("popup Del_Undo", l_screen);

            // B2/B3: the next user of the app has favourites; his views have their buttons again.
            Do("tap FavoritePosView.ZuruekClick", "tap FavoriteKopfView.ZuruekClick", "tap MainMenuView.LogoutClick");
            Login();
            Do("tap FavoriteKopfView.showFavorite FAV");
            l_screen = Screen;
            Assert.Contains("AddNewFavorite: [button]", l_screen);
            Assert.Contains("FavoriteSortButton: [button]", l_screen);
            Do("click ContentFavoriteKopfHolder#0.Button");
            Assert.Contains("AddPosButton: [button]", Screen);
        }
    }
}
