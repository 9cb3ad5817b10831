/*
 * Holds one article record that Newtonsoft.Json reads from and writes to the JSON keys named in
 * the JsonProperty attributes, including nested lists of allergen, assortment, block, attribute
 * and master-data records. Most properties pass straight through to a private field. Two methods
 * answer questions about a given date: IsTagLieferbar reads the seven weekday flags, and
 * isArtikelGesperrt scans the block list. Versandeinheit also reads the shared current-user
 * setting, so its result depends on state outside the object as well as on its own fields.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

public class Artikel
{
    #region constructor
    /// <summary>
    /// The constructor sets nothing, so every list starts as null, every number as zero and every
    /// flag as false until a setter or the deserializer assigns them.
    /// </summary>
    public Artikel()
    {
    }
    #endregion
    #region Variables
    /// <summary>
    /// IDBez shows this id, and the block message in isArtikelGesperrt also reports it.
    /// </summary>
    int m_id;
    string m_bezeichnung;
    string m_zutatenliste;
    decimal m_verkaufsgewicht;
    decimal m_versandeinheit;
    decimal m_brennwert_kcal;
    decimal m_brennwert_kj;
    decimal m_fette;
    decimal m_eiweiss;
    decimal m_kohlenhydrate;
    decimal m_davon_zucker;
    decimal m_ballaststoffe;
    decimal m_ges_fettsaueren;
    decimal m_natrium;

    /// <summary>
    /// The fields ending in _stk are a second, separate set of nutrient values with their own JSON
    /// keys ending in Stk; nothing in the class derives them from the plain fields or the plain
    /// fields from them.
    /// </summary>
    decimal m_brennwert_kcal_stk;
    decimal m_brennwert_kj_stk;
    decimal m_fette_stk;
    decimal m_eiweiss_stk;
    decimal m_kohlenhydrate_stk;
    decimal m_davon_zucker_stk;
    decimal m_ballaststoffe_stk;
    decimal m_ges_fettsaueren_stk;
    decimal m_natrium_stk;
    string m_hinweis_allergiker;
    /// <summary>
    /// Nullable on purpose: null means no customer-specific value, and Versandeinheit then falls
    /// back to m_versandeinheit.
    /// </summary>
    decimal? m_abw_versandeinheit;
    int m_grp_id;
    int m_vorlauf;
    string m_grp_bez;
    string m_bild;
    bool m_kz_retour;
    /// <summary>
    /// Flags 1 to 7 stand for Monday to Sunday in that order, following the switch in
    /// IsTagLieferbar.
    /// </summary>
    bool m_kz_liefTag1;
    bool m_kz_liefTag2;
    bool m_kz_liefTag3;
    bool m_kz_liefTag4;
    bool m_kz_liefTag5;
    bool m_kz_liefTag6;
    bool m_kz_liefTag7;
    bool m_kz_bestellung;
    bool m_kz_bio;
    bool m_kz_alkohol;
    decimal m_preis;

    /// <summary>
    /// None of these lists is created here, so consumers must allow for null; in this class only
    /// m_list_sperre is null-checked before use.
    /// </summary>
    List<ArtikelAllg> m_art_allg;
    List<Sortiment> m_list_sortiment;
    List<ArtikelSonstigeAttribute> m_list_sonstige;
    List<ArtikelSperre> m_list_sperre;
    List<Stammdaten> m_list_zuordnung;
    List<Stammdaten> m_list_vege;
    #endregion
    #region Properties
    [JsonProperty("ArtID")]
    public int Id
    {
        get { return m_id; }
        // The equality check here and in the other setters only skips writing a value that is
        // already stored; nothing else happens on either branch.
        set
        {
            if (m_id == value) return;
            m_id = value;
        }
    }
    [JsonProperty("ArtBez")]
    public string Bezeichnung
    {
        get { return m_bezeichnung; }
        set
        {
            if (m_bezeichnung == value) return;
            m_bezeichnung = value;
        }
    }

    /// <summary>
    /// Read-only, with no JsonProperty, so Newtonsoft writes it under the key IDBez and ignores it
    /// on reading; for example, Id 42 and Bezeichnung "Brot" give "42 Brot", and a null Bezeichnung
    /// gives "42 " because string concatenation treats null as empty.
    /// </summary>
    public string IDBez
    {
        get { return m_id.ToString() +" " + m_bezeichnung; }
    }
    [JsonProperty("Bild")]
    public string Bild
    {
        get { return m_bild; }
        set
        {
            if (m_bild == value) return;
            m_bild = value;
        }
    }
    /// <summary>
    /// The C# name and the JSON key are spelled differently, so code must use Zutantenliste while
    /// the payload uses "zutatenliste".
    /// </summary>
    [JsonProperty("zutatenliste")]
    public string Zutantenliste
    {
        get { return m_zutatenliste; }
        set
        {
            if (m_zutatenliste == value) return;
            m_zutatenliste = value;
        }
    }
    [JsonProperty("Verkaufsgewicht")]
    public decimal Verkaufsgewicht
    {
        get { return m_verkaufsgewicht; }
        set
        {
            if (m_verkaufsgewicht == value) return;
            m_verkaufsgewicht = value;
        }
    }

    [JsonProperty("brennwertKcal")]
    public decimal BrennwertKcal
    {
        get { return m_brennwert_kcal; }
        set
        {
            if (m_brennwert_kcal == value) return;
            m_brennwert_kcal = value;
        }
    }
    [JsonProperty("brennwertKj")]
    public decimal BrennwertKj
    {
        get { return m_brennwert_kj; }
        set
        {
            if (m_brennwert_kj == value) return;
            m_brennwert_kj = value;
        }
    }
    [JsonProperty("fette")]
    public decimal Fette
    {
        get { return m_fette; }
        set
        {
            if (m_fette == value) return;
            m_fette = value;
        }
    }
    [JsonProperty("eiweiss")]
    public decimal Eiweiss
    {
        get { return m_eiweiss; }
        set
        {
            if (m_eiweiss == value) return;
            m_eiweiss = value;
        }
    }
    [JsonProperty("kohlenhydrate")]
    public decimal Kohlenhydrate
    {
        get { return m_kohlenhydrate; }
        set
        {
            if (m_kohlenhydrate == value) return;
            m_kohlenhydrate = value;
        }
    }
    [JsonProperty("davonZucker")]
    public decimal DavonZucker
    {
        get { return m_davon_zucker; }
        set
        {
            if (m_davon_zucker == value) return;
            m_davon_zucker = value;
        }
    }
    [JsonProperty("ballaststoffe")]
    public decimal Ballaststoffe
    {
        get { return m_ballaststoffe; }
        set
        {
            if (m_ballaststoffe == value) return;
            m_ballaststoffe = value;
        }
    }
    [JsonProperty("gesFettsaueren")]
    public decimal gesFettsaueren
    {
        get { return m_ges_fettsaueren; }
        set
        {
            if (m_ges_fettsaueren == value) return;
            m_ges_fettsaueren = value;
        }
    }
    [JsonProperty("natrium")]
    public decimal Natrium
    {
        get { return m_natrium; }
        set
        {
            if (m_natrium == value) return;
            m_natrium = value;
        }
    }
    [JsonProperty("brennwertKcalStk")]
    public decimal BrennwertKcalStk
    {
        get { return m_brennwert_kcal_stk; }
        set
        {
            if (m_brennwert_kcal_stk == value) return;
            m_brennwert_kcal_stk = value;
        }
    }
    [JsonProperty("brennwertKjStk")]
    public decimal BrennwertKjStk
    {
        get { return m_brennwert_kj_stk; }
        set
        {
            if (m_brennwert_kj_stk == value) return;
            m_brennwert_kj_stk = value;
        }
    }
    [JsonProperty("fetteStk")]
    public decimal FetteStk
    {
        get { return m_fette_stk; }
        set
        {
            if (m_fette_stk == value) return;
            m_fette_stk = value;
        }
    }
    [JsonProperty("eiweissStk")]
    public decimal EiweissStk
    {
        get { return m_eiweiss_stk; }
        set
        {
            if (m_eiweiss_stk == value) return;
            m_eiweiss_stk = value;
        }
    }
    [JsonProperty("kohlenhydrateStk")]
    public decimal KohlenhydrateStk
    {
        get { return m_kohlenhydrate_stk; }
        set
        {
            if (m_kohlenhydrate_stk == value) return;
            m_kohlenhydrate_stk = value;
        }
    }
    [JsonProperty("davonZuckerStk")]
    public decimal DavonZuckerStk
    {
        get { return m_davon_zucker_stk; }
        set
        {
            if (m_davon_zucker_stk == value) return;
            m_davon_zucker_stk = value;
        }
    }
    [JsonProperty("ballaststoffeStk")]
    public decimal BallaststoffeStk
    {
        get { return m_ballaststoffe_stk; }
        set
        {
            if (m_ballaststoffe_stk == value) return;
            m_ballaststoffe_stk = value;
        }
    }
    [JsonProperty("gesFettsauerenStk")]
    public decimal gesFettsauerenStk
    {
        get { return m_ges_fettsaueren_stk; }
        set
        {
            if (m_ges_fettsaueren_stk == value) return;
            m_ges_fettsaueren_stk = value;
        }
    }
    [JsonProperty("natriumStk")]
    public decimal NatriumStk
    {
        get { return m_natrium_stk; }
        set
        {
            if (m_natrium_stk == value) return;
            m_natrium_stk = value;
        }
    }
    [JsonProperty("HinweisAllergiker")]
    public string HinweisAllergiker
    {
        get => m_hinweis_allergiker; 
        set
        {
            if (value == m_hinweis_allergiker) return;
            m_hinweis_allergiker = value;
        }
    }
    [JsonProperty("KzRetour")]
    public bool KzRetour
    {
        get => m_kz_retour;
        set
        {
            if (value == m_kz_retour) return;
            m_kz_retour = value;
        }
    }
    [JsonProperty("KzBestellung")]
    public bool KzBestellung
    {
        get => m_kz_bestellung;
        set
        {
            if (value == m_kz_bestellung) return;
            m_kz_bestellung = value;
        }
    }
    [JsonProperty("GrpId")]
    public int GrpID
    {
        get => m_grp_id;
        set
        {
            if (value == m_grp_id) return;
            m_grp_id = value;
        }
    }
    [JsonProperty("GrpBez")]
    public string GrpBez
    {
        get => m_grp_bez;
        set
        {
            if (value == m_grp_bez) return;
            m_grp_bez = value;
        }
    }
    [JsonProperty("ListSortiment")]
    public List<Sortiment> ListSortiment
    {
        get => m_list_sortiment;
        set
        {
            // List == compares references, so assigning the same instance is skipped, but a
            // different list with equal contents still replaces the stored one.
            if (value == m_list_sortiment) return;
            m_list_sortiment = value;
        }
    }

    [JsonProperty("ListAllergie")]
    public List<ArtikelAllg> ListAllergie
    {
        get => m_art_allg;
        set
        {
            if (value == m_art_allg) return;
            m_art_allg = value;
        }
    }
    [JsonProperty("Versandeinheit")]
    public decimal Versandeinheit
    {
        // The override applies only when both conditions hold; for example, with m_versandeinheit
        // 10 and m_abw_versandeinheit 12, a user whose ConnectKompTyp is "K" gets 12, any other
        // type gets 10, and a null override gives 10 for everyone.
        get
        {
            if(m_abw_versandeinheit != null && DALSALINConstant.CurrentUser.ConnectKompTyp == "K")
            {
                return Utils.DecimalParse(m_abw_versandeinheit);
            }
            else
            {
                return m_versandeinheit;
            }

        }
        // The setter writes only the base value, so reading Versandeinheit right after setting it
        // can return the override instead of what was just assigned.
        set => m_versandeinheit = value;
    }

    /// <summary>
    /// Gives raw access to the override without the user check in Versandeinheit, and it maps to
    /// its own JSON key.
    /// </summary>
    [JsonProperty("Versandeinheit_abw_kunde")]
    public decimal? VersandeinheitAbw
    {
        get => m_abw_versandeinheit;
        set => m_abw_versandeinheit = value;
    }
    [JsonProperty("kz_lieftag1")]
    public bool KzLiefTag1
    {
        get => m_kz_liefTag1;
        set
        {
            if (value == m_kz_liefTag1) return;
            m_kz_liefTag1 = value;
        }
    }
    [JsonProperty("kz_lieftag2")]
    public bool KzLiefTag2
    {
        get => m_kz_liefTag2;
        set
        {
            if (value == m_kz_liefTag2) return;
            m_kz_liefTag2 = value;
        }
    }
    [JsonProperty("kz_lieftag3")]
    public bool KzLiefTag3
    {
        get => m_kz_liefTag3;
        set
        {
            if (value == m_kz_liefTag3) return;
            m_kz_liefTag3 = value;
        }
    }
    [JsonProperty("kz_lieftag4")]
    public bool KzLiefTag4
    {
        get => m_kz_liefTag4;
        set
        {
            if (value == m_kz_liefTag4) return;
            m_kz_liefTag4 = value;
        }
    }
    [JsonProperty("kz_lieftag5")]
    public bool KzLiefTag5
    {
        get => m_kz_liefTag5;
        set
        {
            if (value == m_kz_liefTag5) return;
            m_kz_liefTag5 = value;
        }
    }
    [JsonProperty("kz_lieftag6")]
    public bool KzLiefTag6
    {
        get => m_kz_liefTag6;
        set
        {
            if (value == m_kz_liefTag6) return;
            m_kz_liefTag6 = value;
        }
    }
    [JsonProperty("kz_lieftag7")]
    public bool KzLiefTag7
    {
        get => m_kz_liefTag7;
        set
        {
            if (value == m_kz_liefTag7) return;
            m_kz_liefTag7 = value;
        }
    }
    [JsonProperty("KzBio")]
    public bool KzBio
    {
        get => m_kz_bio;
        set
        {
            if (value == m_kz_bio) return;
            m_kz_bio = value;
        }
    }
    /// <summary>
    /// The C# name differs from the JSON key "HatAlkohol", so searches for either name will not
    /// find the other.
    /// </summary>
    [JsonProperty("HatAlkohol")]
    public bool KzAlkohol
    {
        get => m_kz_alkohol;
        set
        {
            if (value == m_kz_alkohol) return;
            m_kz_alkohol = value;
        }
    }

    /// <summary>
    /// Returns true at the first block entry that covers p_datum. Only an entry with a bounded end
    /// date can show the message, and only when p_showMeldung is set.
    /// </summary>
    public bool isArtikelGesperrt(DateTime p_datum, bool p_showMeldung)
    {
        bool sperre = false;
        // With no block list, the article counts as not blocked.
        if (m_list_sperre != null)
        {
            foreach (ArtikelSperre artikelSperre in this.m_list_sperre)
            {
                // An entry with an empty end date blocks the article from its start date onward;
                // this branch breaks out without showing any message, even if p_showMeldung is
                // true.
                if (Utils.IsnullOrEmpty(artikelSperre.gilt_bis) && Utils.DateTimeParse(artikelSperre.gilt_ab) <= p_datum)
                {
                    sperre = true;
                    break;
                }
                // Both ends are inclusive, so a p_datum equal to gilt_ab or to gilt_bis is
                // blocked. The message shows gilt_bis as the raw stored string, not the parsed
                // date.
                if (Utils.DateTimeParse(artikelSperre.gilt_ab) <= p_datum && Utils.DateTimeParse(artikelSperre.gilt_bis) >= p_datum)
                {
                    sperre = true;
                    if (p_showMeldung)
                    {
                        Utils.ShowMeldung("Artikel gesperrt", String.Format("Der Artikel {0} ist bis {1} gesperrt!", this.m_id, artikelSperre.gilt_bis), true);
                        
                    }
                    // Later entries are not checked once one entry matches, so at most one message
                    // is shown per call.
                    break;
                }
            }
        }
        

        return sperre;
    }

    /// <summary>
    /// Maps the weekday to its flag through the case labels, not through the DayOfWeek number:
    /// Sunday is 0 in .NET but reads KzLiefTag7, and a Wednesday reads KzLiefTag3.
    /// </summary>
    public bool IsTagLieferbar(DateTime p_datum)
    {
        bool istLieferbar = true;

        switch (p_datum.DayOfWeek)
        {
            case DayOfWeek.Monday:
                istLieferbar = this.KzLiefTag1; break;
            case DayOfWeek.Tuesday:
                istLieferbar = this.KzLiefTag2; break;
            case DayOfWeek.Wednesday:
                istLieferbar = this.KzLiefTag3; break;
            case DayOfWeek.Thursday:
                istLieferbar = this.KzLiefTag4; break;
            case DayOfWeek.Friday:
                istLieferbar = this.KzLiefTag5; break;
            case DayOfWeek.Saturday:
                istLieferbar = this.KzLiefTag6; break;
            case DayOfWeek.Sunday:
                istLieferbar = this.KzLiefTag7; break;

        }

        return istLieferbar;
    }

    /// <summary>
    /// Stored and returned as it arrives under "vorlaufTag"; nothing in this class reads it.
    /// </summary>
    [JsonProperty("vorlaufTag")]
    public int Vorlauf
    {
        get => m_vorlauf;
        set
        {
            if (value == m_vorlauf) return;
            m_vorlauf = value;
        }
    }
    [JsonProperty("ListSonstigeAttribute")]
    public List<ArtikelSonstigeAttribute> ListSonstigeAttribute
    {
        get => m_list_sonstige;
        set => m_list_sonstige = value;
    }
    /// <summary>
    /// isArtikelGesperrt reads this list through its backing field, so replacing the list here
    /// changes the result of later checks.
    /// </summary>
    [JsonProperty("ListSperre")]
    public List<ArtikelSperre> ListSperre
    {
        get => m_list_sperre;
        set => m_list_sperre = value;
    }
    [JsonProperty("ListVege")]
    public List<Stammdaten> ListVege
    {
        get => m_list_vege;
        set => m_list_vege = value;
    }
    [JsonProperty("ListZuordnung")]
    public List<Stammdaten> ListZuordnung
    {
        get => m_list_zuordnung;
        set => m_list_zuordnung = value;
    }

    /// <summary>
    /// These last properties have no JsonProperty, so Newtonsoft uses their C# names as JSON keys.
    /// </summary>
    public decimal Preis { get => m_preis; set => m_preis = value; }

    public bool KzBackBest { get; set; }

    public bool KzBnApp { get; set; }
    public string Beschreibung { get; set; }
    #endregion

}
