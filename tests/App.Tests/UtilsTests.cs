/*
 * Checks the Utils helpers that format and parse German numbers and dates, encode the saved login
 * and decide the order deadline. The helper inJederKultur runs a check once under each culture in
 * m_kulturen and restores the previous CurrentCulture afterwards, so each assertion inside must
 * hold whatever culture the machine uses. Parsing must never throw: bad input gives 0, or the
 * fixed l_leer date for dates. The deadline test replaces the static DALSALINConstant.CurrentKunde
 * and restores it in finally, because other code reads that shared value.
 */
using System;
using System.Globalization;
using Xunit;

namespace App.Tests
{
    /// <summary>
    /// The rules of Utils that the jobs rest on: German numbers and dates whatever the machine's
    /// culture, tolerant parsing, the saved-login encoding and the order deadline.
    /// </summary>
    public class UtilsTests
    {
        /// <summary>
        /// The empty name selects the invariant culture.
        /// </summary>
        private static readonly string[] m_kulturen = { "", "en-US", "de-DE", "fr-FR" };

        /// <summary>Runs p_check under the invariant, an English, the German and a French culture.</summary>
        private static void inJederKultur(Action p_check)
        {
            CultureInfo l_alt = CultureInfo.CurrentCulture;
            try
            {
                foreach (string l_name in m_kulturen)
                {
                    // Changing CurrentCulture on the test thread changes what ToString,
                    // ToShortDateString and "N2" write inside p_check.
                    CultureInfo.CurrentCulture = new CultureInfo(l_name);
                    p_check();
                }
            }
            finally
            {
                // Restored in finally so a failing check does not leave later tests running under
                // a foreign culture.
                CultureInfo.CurrentCulture = l_alt;
            }
        }

        [Fact]
        public void Zahlen_werden_deutsch_geschrieben_und_wieder_gelesen()
        {
            inJederKultur(() =>
            {
                // Whole values come out without decimals, anything else with two decimals, ',' as
                // the decimal mark and '.' for thousands: 12.5 gives "12,50", 1234.56 gives
                // "1.234,56".
                Assert.Equal("0", Utils.FormatNumber(0m));
                Assert.Equal("12", Utils.FormatNumber(12m));
                Assert.Equal("12", Utils.FormatNumber(12.00m));
                Assert.Equal("-4", Utils.FormatNumber(-4m));
                Assert.Equal("12,50", Utils.FormatNumber(12.5m));
                Assert.Equal("-12,50", Utils.FormatNumber(-12.5m));
                Assert.Equal("1.234,56", Utils.FormatNumber(1234.56m));
                Assert.Equal("0", Utils.FormatNumber((decimal?)0m));
                // The string overload reformats German text: "1,5" becomes "1,50" and "25,00"
                // becomes "25".
                Assert.Equal("1,50", Utils.FormatNumber("1,5"));
                Assert.Equal("25", Utils.FormatNumber("25,00"));

                // The values cover sign, fractions below one, a thousands separator and a value
                // with two separators (1000000 as "1.000.000").
                decimal[] l_werte = { 0m, 1m, -1m, -4m, 12.5m, -12.5m, 0.25m, -0.25m, 999.99m, 1234m, -1234m, 1234.56m, -1234.56m, 1000000m };
                foreach (decimal l_wert in l_werte)
                {
                    // Each value must survive a round trip through FormatNumber, and through both
                    // StringParse overloads, back into DecimalParse.
                    Assert.Equal(l_wert, Utils.DecimalParse(Utils.FormatNumber(l_wert)));
                    Assert.Equal(l_wert, Utils.DecimalParse(Utils.StringParse(l_wert)));
                    Assert.Equal(l_wert, Utils.DecimalParse(Utils.StringParse((decimal?)l_wert)));
                }
                // BewegungView checks the sign of a formatted negative quantity.
                Assert.True(Utils.DecimalParse(Utils.FormatNumber(-4m)) < 0);
                // In German form '.' is grouping, so "1.234,5" reads as 1234.5.
                Assert.Equal(1234.5m, Utils.DecimalParse("1.234,5"));
                // QuickInput reads back a price the device wrote in its own number format.
                Assert.Equal(2.9m, Utils.DecimalParse(2.9m.ToString("N2")));
                // English form with ',' grouping and '.' decimals must also read correctly.
                Assert.Equal(1234.5m, Utils.DecimalParse("1,234.50"));
            });
        }

        [Fact]
        public void Leerer_falscher_oder_fehlender_Text_ergibt_0()
        {
            inJederKultur(() =>
            {
                Assert.Equal(0m, Utils.DecimalParse(""));
                Assert.Equal(0m, Utils.DecimalParse((string)null));
                Assert.Equal(0m, Utils.DecimalParse("abc"));
                // More than one comma gives 0 rather than a guess at the grouping.
                Assert.Equal(0m, Utils.DecimalParse("1,2,3"));
                // Text around a number gives 0, not the embedded 10.
                Assert.Equal(0m, Utils.DecimalParse("LE: 10 Stk."));
                Assert.Equal(0m, Utils.DecimalParse((decimal?)null));
                Assert.Equal("0", Utils.FormatNumber(""));
                Assert.Equal("0", Utils.FormatNumber((string)null));
                // StringParse turns null into an empty string, not into "0".
                Assert.Equal("", Utils.StringParse((string)null));
            });
        }

        [Fact]
        public void IntParse_wirft_nie()
        {
            Assert.Equal(0, Utils.IntParse(""));
            Assert.Equal(0, Utils.IntParse((string)null));
            Assert.Equal(0, Utils.IntParse("abc"));
            // 123456789012 exceeds int.MaxValue (2147483647), so overflow must give 0 instead of
            // throwing.
            Assert.Equal(0, Utils.IntParse("123456789012"));
            Assert.Equal(0, Utils.IntParse("181226191226"));
            Assert.Equal(42, Utils.IntParse("42"));
            Assert.Equal(-1, Utils.IntParse("-1"));
            // A dotted version string with its dots removed reads as 210.
            Assert.Equal(210, Utils.IntParse("2.1.0".Replace(".", "")));
        }

        [Fact]
        public void DateTimeParse_liest_deutsche_Daten_und_gibt_sonst_1900()
        {
            DateTime l_leer = new DateTime(1900, 1, 1);
            inJederKultur(() =>
            {
                // German day.month.year with optional hours, minutes and seconds, plus the ISO
                // form with 'T', must all parse.
                Assert.Equal(new DateTime(2026, 12, 18), Utils.DateTimeParse("18.12.2026"));
                Assert.Equal(new DateTime(2026, 1, 5), Utils.DateTimeParse("05.01.2026"));
                Assert.Equal(new DateTime(2026, 12, 18, 14, 30, 0), Utils.DateTimeParse("18.12.2026 14:30"));
                Assert.Equal(new DateTime(2026, 12, 18, 14, 30, 15), Utils.DateTimeParse("18.12.2026 14:30:15"));
                Assert.Equal(new DateTime(2026, 12, 18, 10, 1, 43), Utils.DateTimeParse("2026-12-18T10:01:43"));
                // What the running culture writes, e.g. Datenschutz_datum and the date picker.
                Assert.Equal(new DateTime(2026, 1, 5), Utils.DateTimeParse(new DateTime(2026, 1, 5).ToShortDateString()));
                Assert.Equal(new DateTime(2026, 12, 18), Utils.DateTimeParse(new DateTime(2026, 12, 18).ToShortDateString()));

                // Empty, null, unreadable text and a null DateTime? all give l_leer.
                Assert.Equal(l_leer, Utils.DateTimeParse(""));
                Assert.Equal(l_leer, Utils.DateTimeParse((string)null));
                Assert.Equal(l_leer, Utils.DateTimeParse("kein Datum"));
                Assert.Equal(l_leer, Utils.DateTimeParse((DateTime?)null));
                Assert.Equal(new DateTime(2026, 12, 18), Utils.DateTimeParse((DateTime?)new DateTime(2026, 12, 18)));
            });
        }

        [Fact]
        public void ToDEShortDateSting_schreibt_dd_MM_yyyy()
        {
            inJederKultur(() =>
            {
                Assert.Equal("05.01.2026", Utils.ToDEShortDateSting(new DateTime(2026, 1, 5)));
                // The time of day is dropped and day and month are zero-padded.
                Assert.Equal("18.12.2026", Utils.ToDEShortDateSting(new DateTime(2026, 12, 18, 23, 59, 0)));
                Assert.Equal(new DateTime(2026, 3, 7), Utils.DateTimeParse(Utils.ToDEShortDateSting(new DateTime(2026, 3, 7))));
            });
        }

        [Fact]
        public void Encrypt_ist_umkehrbar_und_gleichbleibend()
        {
            string[] l_texte = { "baecker1", "Pässwörd!#1", "", "ein längerer Benutzername mit Leerzeichen" };
            foreach (string l_text in l_texte)
            {
                // Encrypt must be reversible by Decrypt and give the same output on each call for
                // the same text.
                string l_geheim = Utils.Encrypt(l_text);
                Assert.Equal(l_text, Utils.Decrypt(l_geheim));
                Assert.Equal(l_geheim, Utils.Encrypt(l_text));
                // The empty string is left out of the inequality check, since its encoding may
                // itself be empty.
                if (l_text != "")
                {
                    Assert.NotEqual(l_text, l_geheim);
                }
            }
            Assert.NotEqual(Utils.Encrypt("baecker1"), Utils.Encrypt("baecker2"));
        }

        [Fact]
        public void checkMaxBestellUhrzeit_sperrt_nur_BEST_am_letzten_Tag_nach_der_Uhrzeit()
        {
            // The static current customer is saved here and put back in finally.
            ZalnoVioKunde l_alt = DALSALINConstant.CurrentKunde;
            try
            {
                // l_datum is tomorrow, the delivery day that the order deadline applies to.
                DateTime l_datum = DateTime.Today.AddDays(1);

                // "00:00": the order time of the last day has passed (except in the first second).
                DALSALINConstant.CurrentKunde = kundeMitUhrzeit("00:00");
                // With the deadline "00:00", ordering today for tomorrow as BEST is refused;
                // ordered tomorrow, RET and ELIEF are not refused.
                Assert.False(Utils.checkMaxBestellUhrzeit(DateTime.Today, l_datum, "BEST"));
                Assert.True(Utils.checkMaxBestellUhrzeit(DateTime.Today.AddDays(1), l_datum, "BEST"));
                Assert.True(Utils.checkMaxBestellUhrzeit(DateTime.Today, l_datum, "RET"));
                Assert.True(Utils.checkMaxBestellUhrzeit(DateTime.Today.AddDays(-3), DateTime.Today.AddDays(-1), "RET"));
                Assert.True(Utils.checkMaxBestellUhrzeit(DateTime.Today, DateTime.Today, "ELIEF"));

                // "23:59:59": the order time has not been reached yet.
                DALSALINConstant.CurrentKunde = kundeMitUhrzeit("23:59:59");
                // With "23:59:59" the deadline lies ahead, so the same BEST order is allowed.
                Assert.True(Utils.checkMaxBestellUhrzeit(DateTime.Today, l_datum, "BEST"));
            }
            finally
            {
                DALSALINConstant.CurrentKunde = l_alt;
            }
        }

        /// <summary>
        /// Fills all seven MaxBestellUhrzeit fields with one time, so the result is the same
        /// whichever field the check reads.
        /// </summary>
        private static ZalnoVioKunde kundeMitUhrzeit(string p_uhrzeit)
        {
            return new ZalnoVioKunde
            {
                MaxBestellUhrzeit1 = p_uhrzeit,
                MaxBestellUhrzeit2 = p_uhrzeit,
                MaxBestellUhrzeit3 = p_uhrzeit,
                MaxBestellUhrzeit4 = p_uhrzeit,
                MaxBestellUhrzeit5 = p_uhrzeit,
                MaxBestellUhrzeit6 = p_uhrzeit,
                MaxBestellUhrzeit7 = p_uhrzeit
            };
        }
    }
}
