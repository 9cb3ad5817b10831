/*
 * Holds settings received as JSON: address and contact text, a logo, legal texts, per-weekday
 * order cut-off times and lead days, warning minutes, and an optional list of per-date order
 * limits. The calculation methods share one lookup order: a BestellLimit entry whose LieferDatum
 * matches the requested date wins, and the seven weekday fields apply only when no entry matches.
 * getBestLimitTag yields the lead days, and getBestellLimitDatum turns them into the last order
 * date. getBestLimitTagToday walks forward from today until that date is not in the past, and
 * getMaxBestellUhrzeit uses the same lookup for the cut-off time.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

/// <summary>
/// Class for customers
/// </summary>

public class ZalnoVioKunde
{
    // Fields
    private int m_komp_id;
    private string m_bezeichnung;
    private string m_strasse;
    private string m_plz;
    private string m_ort;
    private string m_telefon;
    private string m_internet;
    private string m_email;
    /// <summary>
    /// One cut-off time per weekday, 1 for Monday through 7 for Sunday as the switch in
    /// getMaxBestellUhrzeit maps them. Each is kept as text and parsed with TimeSpan.Parse only
    /// when that weekday is asked for.
    /// </summary>
    private string m_max_bestell_uhrzeit_1;
    private string m_max_bestell_uhrzeit_2;
    private string m_max_bestell_uhrzeit_3;
    private string m_max_bestell_uhrzeit_4;
    private string m_max_bestell_uhrzeit_5;
    private string m_max_bestell_uhrzeit_6;
    private string m_max_bestell_uhrzeit_7;
    private int m_logo_width;
    private int m_logo_height;
    /// <summary>
    /// Lead days per weekday, using the same 1 = Monday to 7 = Sunday mapping; getBestLimitTag uses
    /// them when no BestellLimit entry matches. An unset value stays 0, so the order limit falls on
    /// the delivery day itself.
    /// </summary>
    private int m_besttage_1;
    private int m_besttage_2;
    private int m_besttage_3;
    private int m_besttage_4;
    private int m_besttage_5;
    private int m_besttage_6;
    private int m_besttage_7;
    /// <summary>
    /// The warning minutes default to 30 and 15. Newtonsoft calls a setter only for keys present in
    /// the JSON, so these defaults stay when the payload omits them.
    /// </summary>
    private int m_minVorFrei1 = 30;
    private int m_minVorFrei2 = 15;
    private int m_minVorFreiElief1 = 30;
    private int m_minVorFreiElief2 = 15;
    /// <summary>
    /// Starts as "", so Logo reads as empty text rather than null until a value is assigned.
    /// </summary>
    private string m_bild = "";

    // Properties
    [JsonProperty("kompId")]
    public int KompId
    {
        get { return m_komp_id; }
        set { m_komp_id = value; }
    }

    [JsonProperty("Bezeichnung")]
    public string Bezeichnung
    {
        get { return m_bezeichnung; }
        set { m_bezeichnung = value; }
    }

    [JsonProperty("Strasse")]
    public string Strasse
    {
        get { return m_strasse; }
        set { m_strasse = value; }
    }

    [JsonProperty("Plz")]
    public string Plz
    {
        get { return m_plz; }
        set { m_plz = value; }
    }

    [JsonProperty("Ort")]
    public string Ort
    {
        get { return m_ort; }
        set { m_ort = value; }
    }

    [JsonProperty("Telefon")]
    public string Telefon
    {
        get { return m_telefon; }
        set { m_telefon = value; }
    }

    [JsonProperty("Internet")]
    public string Internet
    {
        get { return m_internet; }
        set { m_internet = value; }
    }

    [JsonProperty("Email")]
    public string Email
    {
        get { return m_email; }
        set { m_email = value; }
    }

    [JsonProperty("MaxBestellUhrzeit_1")]
    public string MaxBestellUhrzeit1
    {
        get { return m_max_bestell_uhrzeit_1; }
        set { m_max_bestell_uhrzeit_1 = value; }
    }

    [JsonProperty("MaxBestellUhrzeit_2")]
    public string MaxBestellUhrzeit2
    {
        get { return m_max_bestell_uhrzeit_2; }
        set { m_max_bestell_uhrzeit_2 = value; }
    }

    [JsonProperty("MaxBestellUhrzeit_3")]
    public string MaxBestellUhrzeit3
    {
        get { return m_max_bestell_uhrzeit_3; }
        set { m_max_bestell_uhrzeit_3 = value; }
    }

    [JsonProperty("MaxBestellUhrzeit_4")]
    public string MaxBestellUhrzeit4
    {
        get { return m_max_bestell_uhrzeit_4; }
        set { m_max_bestell_uhrzeit_4 = value; }
    }

    [JsonProperty("MaxBestellUhrzeit_5")]
    public string MaxBestellUhrzeit5
    {
        get { return m_max_bestell_uhrzeit_5; }
        set { m_max_bestell_uhrzeit_5 = value; }
    }

    [JsonProperty("MaxBestellUhrzeit_6")]
    public string MaxBestellUhrzeit6
    {
        get { return m_max_bestell_uhrzeit_6; }
        set { m_max_bestell_uhrzeit_6 = value; }
    }

    [JsonProperty("MaxBestellUhrzeit_7")]
    public string MaxBestellUhrzeit7
    {
        get { return m_max_bestell_uhrzeit_7; }
        set { m_max_bestell_uhrzeit_7 = value; }
    }

    /// <summary>
    /// The C# name Logo serializes under the key "Bild".
    /// </summary>
    [JsonProperty("Bild")]
    public string Logo
    {
        get { return m_bild; }
        set { m_bild = value; }
    }

    [JsonProperty("logo_width")]
    public int LogoWidth
    {
        get { return m_logo_width; }
        set { m_logo_width = value; }
    }

    [JsonProperty("logo_height")]
    public int LogoHeight
    {
        get { return m_logo_height; }
        set { m_logo_height = value; }
    }

    public int AnzahlTagRet { get; set; }

    [JsonProperty("BestLimitTage_1")]
    public int BestLimitTage1
    {
        get { return m_besttage_1; }
        set { m_besttage_1 = value; }
    }

    [JsonProperty("BestLimitTage_2")]
    public int BestLimitTage2
    {
        get { return m_besttage_2; }
        set { m_besttage_2 = value; }
    }

    [JsonProperty("BestLimitTage_3")]
    public int BestLimitTage3
    {
        get { return m_besttage_3; }
        set { m_besttage_3 = value; }
    }

    [JsonProperty("BestLimitTage_4")]
    public int BestLimitTage4
    {
        get { return m_besttage_4; }
        set { m_besttage_4 = value; }
    }

    [JsonProperty("BestLimitTage_5")]
    public int BestLimitTage5
    {
        get { return m_besttage_5; }
        set { m_besttage_5 = value; }
    }

    [JsonProperty("BestLimitTage_6")]
    public int BestLimitTage6
    {
        get { return m_besttage_6; }
        set { m_besttage_6 = value; }
    }

    [JsonProperty("BestLimitTage_7")]
    public int BestLimitTage7
    {
        get { return m_besttage_7; }
        set { m_besttage_7 = value; }
    }

    /// <summary>
    /// Counts how many days after today the first date lies whose order limit date from
    /// getBestellLimitDatum is today or later. Example: with no BestellLimit entries and 2 lead
    /// days on every weekday, today yields today minus 2 and tomorrow yields today minus 1. The day
    /// after yields today, so the loop stops and returns 2. A date whose entry gives -99 maps to
    /// the 1900 date and is always passed over.
    /// </summary>
    public int getBestLimitTagToday()
    {
        DateTime datum = DateTime.Today;
        int vortag = 0;
        // The loop ends only once a date yields a limit on or after today. Each step reruns the
        // whole lookup, including the scan of BestellLimit.
        while (getBestellLimitDatum(datum) < DateTime.Today)
        {
            datum = datum.AddDays(1);
            vortag = vortag + 1;
        }
        return vortag;
    }

    /// <summary>
    /// Returns how many days before p_bestDatum orders close. An entry counts only if its parsed
    /// LieferDatum equals p_bestDatum with ==, time of day included, and the first such entry wins
    /// over later duplicates.
    /// </summary>
    public int getBestLimitTag(DateTime p_bestDatum)
    {
        int vortag = 1;
        bool found = false;

        if (this.BestellLimit != null)
        {
            foreach (BestellLimit limit in this.BestellLimit)
            {
                if (Utils.DateTimeParse(limit.LieferDatum) == p_bestDatum)
                {
                    if (!string.IsNullOrEmpty(limit.MaxDatum))
                    {
                        // TimeSpan.Days keeps only whole days: a MaxDatum two days before
                        // LieferDatum gives 2, and a MaxDatum later than LieferDatum gives a
                        // negative count.
                        vortag = Utils.DateTimeParse(limit.LieferDatum).Subtract(Utils.DateTimeParse(limit.MaxDatum)).Days;
                    }
                    else
                    {
                        // no available
                        vortag = -99;
                    }
                    // A matching entry ends the search even when it only set -99, so the weekday
                    // fields are not consulted for that date.
                    found = true;
                    break;
                }
            }
        }

        // When no entry matched or the list is null, the weekday picks one of the seven lead-day
        // fields. DayOfWeek has exactly seven values, so one case always applies.
        if (!found)
        {
            switch (p_bestDatum.DayOfWeek)
            {
                case DayOfWeek.Monday:
                    vortag = m_besttage_1;
                    break;
                case DayOfWeek.Tuesday:
                    vortag = m_besttage_2;
                    break;
                case DayOfWeek.Wednesday:
                    vortag = m_besttage_3;
                    break;
                case DayOfWeek.Thursday:
                    vortag = m_besttage_4;
                    break;
                case DayOfWeek.Friday:
                    vortag = m_besttage_5;
                    break;
                case DayOfWeek.Saturday:
                    vortag = m_besttage_6;
                    break;
                case DayOfWeek.Sunday:
                    vortag = m_besttage_7;
                    break;
            }
        }
        return vortag;
    }

    /// <summary>
    /// Converts the lead days into the last order date, p_bestDatum minus vortag days; for example,
    /// a Thursday with 2 lead days gives the Tuesday before. The -99 marker instead yields a fixed
    /// date in 1900, which compares as earlier than today in getBestLimitTagToday.
    /// </summary>
    public DateTime getBestellLimitDatum(DateTime p_bestDatum)
    {
        DateTime limitDatum;
        int vortag = getBestLimitTag(p_bestDatum);
        if (vortag != -99)
        {
            // AddDays keeps p_bestDatum's time of day, and a negative vortag moves the limit after
            // p_bestDatum.
            limitDatum = p_bestDatum.AddDays(-vortag);
        }
        else
        {
            limitDatum = new DateTime(1900, 1, 1);
        }
        return limitDatum;
    }

    public string Datenschutz { get; set; }
    public string Impressum { get; set; }
    public string Agb { get; set; }
    public string MoreInfoLab1 { get; set; }
    public string MoreInfoText1 { get; set; }
    public string MoreInfoLab2 { get; set; }
    public string MoreInfoText2 { get; set; }
    [JsonProperty("lastImportDatum")]
    public string LastImportDatum { get; set; }
    public bool KzVege { get; set; }
    public bool KzBio { get; set; }
    public bool KzAlkohol { get; set; }

    [JsonProperty("MinutenWarnungVorFreigabeBest_01")]
    public int MinVorFrei1
    {
        get { return m_minVorFrei1; }
        set { m_minVorFrei1 = value; }
    }

    [JsonProperty("MinutenWarnungVorFreigabeBest_02")]
    public int MinVorFrei2
    {
        get { return m_minVorFrei2; }
        set { m_minVorFrei2 = value; }
    }

    [JsonProperty("MinutenWarnungVorFreigabeElief_01")]
    public int MinVorFreiElief1
    {
        get { return m_minVorFreiElief1; }
        set { m_minVorFreiElief1 = value; }
    }

    [JsonProperty("MinutenWarnungVorFreigabeElief_02")]
    public int MinVorFreiElief2
    {
        get { return m_minVorFreiElief2; }
        set { m_minVorFreiElief2 = value; }
    }

    public string MaxEliefUhrzeit { get; set; }
    /// <summary>
    /// Optional per-date overrides read by getBestLimitTag and getMaxBestellUhrzeit. Null is
    /// allowed and makes both methods fall back to the weekday fields.
    /// </summary>
    public List<BestellLimit> BestellLimit { get; set; }
    public List<LayoutColor> Colors { get; set; }
    public bool KzNaehrwertAnzeigen { get; set; }
    public string EndTestDatum { get; set; }
    public string ConnectVersion { get; set; }
    public string Datenschutz_datum { get; set; }

    /// <summary>
    /// Returns the cut-off time of day for p_bestellDatum, starting from zero (midnight) when
    /// nothing applies. It uses the same lookup order as getBestLimitTag: a matching BestellLimit
    /// entry first, otherwise the weekday field.
    /// </summary>
    public TimeSpan getMaxBestellUhrzeit(DateTime p_bestellDatum)
    {
        TimeSpan maxBestell = new TimeSpan(0, 0, 0);
        bool found = false;
        if (this.BestellLimit != null)
        {
            foreach (BestellLimit limit in this.BestellLimit)
            {
                if (Utils.DateTimeParse(limit.LieferDatum) == p_bestellDatum)
                {
                    // An entry with a MaxDatum supplies its MaxUhrzeit; for example, "14:30" gives
                    // 14 hours 30 minutes. An entry without MaxDatum still ends the search and
                    // leaves zero.
                    if (!string.IsNullOrEmpty(limit.MaxDatum))
                    {
                        // TimeSpan.Parse throws on null or a badly formed string, so a matching
                        // entry with a MaxDatum needs a parseable MaxUhrzeit.
                        maxBestell = TimeSpan.Parse(limit.MaxUhrzeit);
                    }
                    found = true;
                    break;
                }
            }
        }

        if (!found)
        {
            switch (p_bestellDatum.DayOfWeek)
            {
                case DayOfWeek.Monday:
                    // A null or empty weekday text leaves zero; any other text must parse as a
                    // TimeSpan, or the call throws.
                    if (m_max_bestell_uhrzeit_1 != null && m_max_bestell_uhrzeit_1 != "")
                        maxBestell = TimeSpan.Parse(m_max_bestell_uhrzeit_1);
                    break;
                case DayOfWeek.Tuesday:
                    if (m_max_bestell_uhrzeit_2 != null && m_max_bestell_uhrzeit_2 != "")
                        maxBestell = TimeSpan.Parse(m_max_bestell_uhrzeit_2);
                    break;
                case DayOfWeek.Wednesday:
                    if (m_max_bestell_uhrzeit_3 != null && m_max_bestell_uhrzeit_3 != "")
                        maxBestell = TimeSpan.Parse(m_max_bestell_uhrzeit_3);
                    break;
                case DayOfWeek.Thursday:
                    if (m_max_bestell_uhrzeit_4 != null && m_max_bestell_uhrzeit_4 != "")
                        maxBestell = TimeSpan.Parse(m_max_bestell_uhrzeit_4);
                    break;
                case DayOfWeek.Friday:
                    if (m_max_bestell_uhrzeit_5 != null && m_max_bestell_uhrzeit_5 != "")
                        maxBestell = TimeSpan.Parse(m_max_bestell_uhrzeit_5);
                    break;
                case DayOfWeek.Saturday:
                    if (m_max_bestell_uhrzeit_6 != null && m_max_bestell_uhrzeit_6 != "")
                        maxBestell = TimeSpan.Parse(m_max_bestell_uhrzeit_6);
                    break;
                case DayOfWeek.Sunday:
                    if (m_max_bestell_uhrzeit_7 != null && m_max_bestell_uhrzeit_7 != "")
                        maxBestell = TimeSpan.Parse(m_max_bestell_uhrzeit_7);
                    break;
                default:
                    if (m_max_bestell_uhrzeit_1 != null && m_max_bestell_uhrzeit_1 != "")
                        maxBestell = TimeSpan.Parse(m_max_bestell_uhrzeit_1);
                    break;
            }
        }

        return maxBestell;
    }
}

/// <summary>
/// One per-date override: LieferDatum selects the date, MaxDatum gives the last order date (its day
/// difference becomes the lead days), and MaxUhrzeit gives the cut-off time. All three are text and
/// are parsed on use.
/// </summary>
public class BestellLimit
{
    public string LieferDatum { get; set; }
    public string MaxDatum { get; set; }
    public string MaxUhrzeit { get; set; }
}
