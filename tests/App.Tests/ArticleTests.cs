/*
 * Drives the article catalogue through typed-input commands after a normal login and checks which
 * rows it shows, in which order, under which search or filter, and what the article details hold.
 * Ids reads the shown article numbers from the screen text in order, so each filter result is
 * checked as one string. Filter opens the filter view, applies the given taps and confirms; the
 * choices stay between openings while the catalogue stays open, so several tests build on the
 * previous choice. Some tests change the server's article or user records before logging in, so
 * the app loads the changed data.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityPlayer;
using Xunit;

namespace App.Tests
{
    /// <summary>J28–J30: the article catalogue, its filter and the article details; the filter rules.</summary>
    public class ArticleTests : AppTest
    {
        /// <summary>The article numbers of the catalogue rows shown, in order.</summary>
        static string Ids()
        {
            // Captures the digits of every Art_id line on the screen and joins them with spaces;
            // rows 103 and 102 give "103 102", and no rows give an empty string.
            return string.Join(" ", Regex.Matches(Screen, "Art_id: \"(\\d+)\"").Select(m => m.Groups[1].Value));
        }

        void Catalogue()
        {
            // Connects, logs in as baecker1 and accepts the privacy notice before opening the
            // catalogue.
            Login();
            Do("tap ArtikelSuchen.showView");
        }

        /// <summary>Opens the filter, does the taps, applies it with OK.</summary>
        void Filter(params string[] p_taps)
        {
            Do("tap ArtikelSuchen.FilterClick");
            Do(p_taps);
            Do("tap ArtikelFilterView.OkClick");
        }

        [Fact]
        public void J28_catalogue_lists_orderable_articles_searches_and_goes_back()
        {
            Catalogue();
            Assert.Contains("Title: \"Artikelinformation\"", Screen);
            // 106 (blocked for good) and 107 (not for this app) are left out; the customer's prices.
            Assert.Equal("108 105 103 102 104 101", Ids());
            Assert.Contains("Preis: \"0.35€\"", Screen);
            // While rows are listed, the empty-list label is not shown.
            Assert.DoesNotContain("Keine Artikel gefunden", Screen);

            // The search matches a fragment of the name (brez) as well as an article number (102);
            // no match empties the list and shows the label.
            Do("type ArtikelSuchen.SearchField brez");
            Assert.Equal("103", Ids());
            Do("type ArtikelSuchen.SearchField 102");
            Assert.Equal("102", Ids());
            Do("type ArtikelSuchen.SearchField xyz");
            Assert.Equal("", Ids());
            Assert.Contains("LabFilterNoArt: \"Keine Artikel gefunden\"", Screen);

            // Escape leaves the catalogue for the main menu.
            Do("key Escape");
            Assert.Contains("== view MainMenuView ==", Screen);
            Assert.DoesNotContain("ArtikelSuchen", Screen);
        }

        [Fact]
        public void J28_the_assortment_and_the_price_right_of_the_user_apply()
        {
            // These are changed before Login so that the app loads them: prices are hidden and
            // ordering is limited to the assortment with Id 1.
            lock (Server.Store.Sync)
            {
                JObject l_user = Server.Store.Users.First(u => (string)u["Id"] == "baecker1");
                l_user["KzPreisAnzeigen"] = false;
                l_user["KzSortimentBestellung"] = true;
                l_user["ListSortiment"] = JArray.Parse("[{\"Id\": 1, \"Bezeichnung\": \"Standard\"}]");
            }
            Catalogue();
            // 104 belongs to the assortment "Gastro" only.
            Assert.Equal("108 105 103 102 101", Ids());
            Assert.DoesNotContain("Preis", Screen);
            // The details of an article leave the price out as well.
            Do("type ArtikelSuchen.SearchField 101", "click ContentArtikelHolder#0.Button");
            Assert.Contains("Bezeichnung: \"Weizenbrötchen\"", Screen);
            Assert.DoesNotContain("Preis", Screen);
        }

        [Fact]
        public void J29_filter_by_category_allergen_day_and_attribute_with_badges_and_clear()
        {
            Catalogue();
            // Group row 0 of category 0 and the allergen Sesam of category 1 are chosen, so two
            // categories carry a choice.
            Filter("click ContentKategorieArtikelFilter#0.Button", "click ContentArtikelGruppeHolder#0.Button",
                   "click ContentKategorieArtikelFilter#1.Button", "press Sesam");
            // Rolls without sesame (108 has no declared allergens and is left out by any allergen).
            Assert.Equal("101", Ids());
            Assert.Contains("FilterAnzahlText: \"2\"", Screen);

            Do("tap ArtikelSuchen.FilterClick");
            // Reopened, each of the two categories shows a badge of 1.
            Assert.Equal(2, Regex.Matches(Screen, "Anzahl: \"1\"").Count);
            Do("tap ArtikelFilterView.clearFilterClick");
            Assert.DoesNotContain("Anzahl:", Screen);
            // Clear removes every badge; toggle 6 of the delivery days (Sunday) gives its category
            // a badge of 1 at once, before OK.
            Do("click ContentKategorieArtikelFilter#2.Button", "click SwitchToggle#6.UnityToggle");
            Assert.Contains("Anzahl: \"1\"", Screen);
            Do("tap ArtikelFilterView.OkClick");
            // Sundays: all but the rye bread.
            Assert.Equal("108 105 103 104 101", Ids());
            Assert.Contains("FilterAnzahlText: \"1\"", Screen);

            // The Sunday choice is still set, so the attribute is added to it.
            Filter("click ContentKategorieArtikelFilter#3.Button", "click ContentArtAttributHolder#0.Button");
            // Organic is only the rye bread, which is not delivered on Sundays.
            Assert.Equal("", Ids());
            Assert.Contains("LabFilterNoArt: \"Keine Artikel gefunden\"", Screen);

            // Coming back to the catalogue starts without a filter.
            Do("key Escape", "tap ArtikelSuchen.showView", "tap ArtikelSuchen.FilterClick");
            Assert.DoesNotContain("Anzahl:", Screen);
            Do("tap ArtikelFilterView.OkClick");
            Assert.Equal("108 105 103 102 104 101", Ids());
            Assert.DoesNotContain("FilterAnzahlText", Screen);
        }

        [Fact]
        public void J30_details_from_catalogue_order_row_and_favourite_row_and_back()
        {
            Catalogue();
            // Marks the log length so that only popups raised from here on are checked.
            int l_log = Player.Log.Count;
            Do("type ArtikelSuchen.SearchField 101", "click ContentArtikelHolder#0.Button");
            string l_screen = Screen;
            Assert.Contains("== view ArtikelView ==", l_screen);
            Assert.DoesNotContain("ArtikelSuchen", l_screen);
            // The texts checked are the name, the price, the delivery unit and weight, the
            // allergens, the nutrition per piece and per 100 g, an amount and the ingredients.
            foreach (string s in new[] { "Bezeichnung: \"Weizenbrötchen\"", "\"Preis: 0.35€\"", "\"Liefereinheit(LE): 5 Stk. Gewicht:60 g\"",
                                         "\"Glutenhaltiges Getreide (Weizen)\"", "\"Nährwert (je 60 g)\"", "\"Nährwert (je 100g)\"",
                                         "Menge: \"0.5 g\"", "\"Weizenmehl, Wasser, Hefe, Salz, Malz\"" })
                Assert.Contains(s, l_screen);
            Assert.DoesNotContain("gesperrt", l_screen);
            Assert.DoesNotContain("nicht online bestellbar", l_screen);
            // The picture's host cannot be reached: no message, no error.
            Assert.DoesNotContain(Player.Log.Skip(l_log), l => l.StartsWith("popup "));
            Do("key Escape");
            // Back in the catalogue, the search text is kept.
            Assert.Contains("SearchField: [input] \"101\"", Screen);

            Do("type ArtikelSuchen.SearchField brezel", "click ContentArtikelHolder#0.InfoButton");
            l_screen = Screen;
            Assert.Contains("\"Artikel gesperrt\"", l_screen);
            // The block runs from two to four days after the server's today.
            Assert.Contains("\"Von " + Day(2) + " bis " + Day(4) + "\"", l_screen);
            Assert.Contains("\"Glutenhaltiges Getreide (Weizen), Sesam (Spuren)\"", l_screen);
            // The stollen row is an article that cannot be ordered online, and its details say so.
            Do("tap ArtikelView.closeButtonClick", "type ArtikelSuchen.SearchField stollen", "click ContentArtikelHolder#0.Button");
            Assert.Contains("\"Achtung, der Artikel ist nicht online bestellbar.\"", Screen);
            // Two Escapes close the details and the catalogue.
            Do("key Escape", "key Escape");

            // An order row (tomorrow's order: Rumkugel first).
            Do("tap BewegungView.openBewe BEST", "tap BewegungView.NextClick", "click ContentArtikelHolder#0.InfoButton");
            Assert.Contains("Bezeichnung: \"Rumkugel\"", Screen);
            Assert.Contains("\"Milch, Eier\"", Screen);
            Do("key Escape");
            Assert.Contains("== view BewegungView ==", Screen);
            Assert.DoesNotContain("ArtikelView", Screen);
            Do("key Escape");

            // A favourite row ("Wochenende": the rye bread is not delivered on Sundays).
            Do("tap FavoriteKopfView.showFavorite FAV", "click ContentFavoriteKopfHolder#1.Button", "click ContentFavoritePosHolder#0.InfoButton");
            Assert.Contains("Bezeichnung: \"Roggenbrot 750 g\"", Screen);
            // The delivery day row colours Saturday green and Sunday red for this article.
            ContentArtikelLiefertagHolder l_tage = Player.Find<ContentArtikelLiefertagHolder>();
            Assert.Equal(Color.green, l_tage.Sa_ok.color);
            Assert.Equal(Color.red, l_tage.So_ok.color);
            Do("key Escape");
            Assert.Contains("== view FavoritePosView ==", Screen);
            Assert.DoesNotContain("ArtikelView", Screen);
        }

        [Fact]
        public void A_block_without_an_end_starts_on_its_first_day()
        {
            // Altbrot (106) is blocked from T+3 on, with no end.
            lock (Server.Store.Sync) Server.Store.Artikel.First(a => (int)a["ArtID"] == 106)["ListSperre"][0]["gilt_ab"] = Day(3);
            Login();
            Do("click MainMenuView.BestButton", "tap BewegungView.AddPosClick");
            Assert.Contains("\"Altbrot\"", Screen);
            // The article is taken into the order, and then the order day is moved on three times;
            // the search opened there no longer offers Altbrot.
            Do("tap ArtikelSuchen.UbernahmeClick", "tap BewegungView.NextClick", "tap BewegungView.NextClick", "tap BewegungView.NextClick",
               "tap BewegungView.AddPosClick", "press Nein");
            Assert.Contains("== view ArtikelSuchen ==", Screen);
            Assert.DoesNotContain("Altbrot", Screen);
        }

        [Fact]
        public void Filter_groups_match_any_attributes_must_all_match()
        {
            Catalogue();
            // Two groups of category 0 give the articles that are in either group.
            Filter("click ContentKategorieArtikelFilter#0.Button", "click ContentArtikelGruppeHolder#0.Button", "click ContentArtikelGruppeHolder#1.Button");
            Assert.Equal("108 103 102 101", Ids());

            // Attributes: 0 Bioprodukt, 2 Frühstück (id 1), 5 vegan (id 1 as well).
            const string l_attribute = "click ContentKategorieArtikelFilter#3.Button";
            // After Clear, vegan alone gives 102 and 101.
            Filter("tap ArtikelFilterView.clearFilterClick", l_attribute, "click ContentArtAttributHolder#5.Button");
            Assert.Equal("102 101", Ids());
            // vegan stays checked, so Bioprodukt is added to it, and only 102 has both.
            Filter(l_attribute, "click ContentArtAttributHolder#0.Button");
            Assert.Equal("102", Ids());
            // Clicking row 0 again unchecks Bioprodukt and adds Frühstück to vegan; only 101 has
            // both.
            Filter(l_attribute, "click ContentArtAttributHolder#0.Button", "click ContentArtAttributHolder#2.Button");
            Assert.Equal("101", Ids());
            // Unchecking breakfast leaves vegan, though both have the id 1.
            Filter(l_attribute, "click ContentArtAttributHolder#2.Button");
            Assert.Equal("102 101", Ids());
            // Only the attribute category carries a choice.
            Assert.Contains("FilterAnzahlText: \"1\"", Screen);
        }

        [Fact]
        public void Delivery_days_filter_keeps_the_articles_delivered_on_every_chosen_day_whatever_the_order()
        {
            Catalogue();
            // Rye bread (102) is delivered Monday to Saturday.
            const string l_tage = "click ContentKategorieArtikelFilter#2.Button";
            // Toggle 0 alone keeps 102.
            Filter(l_tage, "click SwitchToggle#0.UnityToggle");
            Assert.Contains("102", Ids());
            // Toggle 0 stays on and Sunday is added, so 102, which is not delivered on Sundays,
            // drops out.
            Filter(l_tage, "click SwitchToggle#6.UnityToggle");
            Assert.Equal("108 105 103 104 101", Ids());
            // Choosing Sunday first and toggle 0 second gives the same list.
            Filter("tap ArtikelFilterView.clearFilterClick", l_tage, "click SwitchToggle#6.UnityToggle", "click SwitchToggle#0.UnityToggle");
            Assert.Equal("108 105 103 104 101", Ids());
        }

        [Fact]
        public void Opening_the_delivery_days_closes_the_attribute_rows()
        {
            Catalogue();
            Do("tap ArtikelSuchen.FilterClick", "click ContentKategorieArtikelFilter#3.Button");
            Assert.Contains("\"Bioprodukt\"", Screen);
            // Only one category's rows are open at a time.
            Do("click ContentKategorieArtikelFilter#2.Button");
            Assert.Contains("Sonntag", Screen);
            Assert.DoesNotContain("\"Bioprodukt\"", Screen);
        }
    }
}
