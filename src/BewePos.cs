/*
 * Holds one document line: the head's ids, an article id and label, up to three optional
 * quantities, a price, a comment and a status text. Each property wraps a private field behind a
 * setter that returns early when the value is unchanged. The Kommentar setter also keeps the
 * read-only HasKommentar flag in step with the text. JsonProperty attributes fix the JSON keys,
 * which in places differ from the C# names.
 */
using Newtonsoft.Json;

/// <summary>
/// Class for documents (orders, supplies, tours, deliveries,collections)
/// </summary>
public class BewePos 
{
    // Fields
     private string m_id;
    private string m_bewe_id;
    private int m_komp_id;
    private string m_komp_typ;
    private string m_datum;
    private int m_art_id;
    private string m_art_bez;
    /// <summary>
    /// The three quantities are nullable, so a line can leave them unset (null), whereas Preis is a
    /// plain decimal that always holds a number and starts at 0.
    /// </summary>
    private decimal? m_menge;
    private  decimal? m_menge2;
    private decimal? m_menge3;
    private decimal m_preis;
    private string m_kommentar;
    private string m_status;
    /// <summary>
    /// Derived state: only the Kommentar setter writes it and HasKommentar reads it. It starts
    /// false, which matches the initial null comment.
    /// </summary>
    private bool m_has_kommentar;
    // Properties
     [JsonProperty("ID")]
    public string ID
    {
        get 
        { 
            return this.m_id;
        }

        set
        {
            // A same-value assignment returns here without touching the field, and the stored
            // value ends up the same either way; every setter below follows this pattern.
            if (this.m_id == value)
            {
                return;
            }
            this.m_id = value;
        }
    }

    /// <summary>
    /// The C# name BeweID differs in case from the JSON key "BeweId"; the attribute keeps the
    /// serialized key fixed.
    /// </summary>
    [JsonProperty("BeweId")]
    public string BeweID
    {
        get
        {
            return this.m_bewe_id;
        }

        set
        {
            if (this.m_bewe_id == value)
            {
                return;
            }
            this.m_bewe_id = value;
        }
    }

    [JsonProperty("KompID")]
    public int KompID
    {
        get 
        { 
            return this.m_komp_id;
        }

        set
        {
            if (this.m_komp_id == value)
            {
                return;
            }
            this.m_komp_id = value;
        }
    }

    [JsonProperty("KompTyp")]
    public string KompTyp
    {
        get
        {
            return this.m_komp_typ;
        }

        set
        {
            if (this.m_komp_typ == value)
            {
                return;
            }
            this.m_komp_typ = value;
        }
    }

    [JsonProperty("Datum")]
    public string Datum 
    {
        get
        {
            return this.m_datum;
        }

        set
        {
            if (this.m_datum == value)
            {
                return;
            }
            this.m_datum = value;
        }
    }

    [JsonProperty("ArtID")]
    public int ArtID
    {
        get 
        { 
            return this.m_art_id;
        }

        set
        {
            if (this.m_art_id == value)
            {
                return;
            }
            this.m_art_id = value;
        }
    }

    [JsonProperty("ArtBez")]
    public string ArtBez
    {
        get 
        { 
            return this.m_art_bez;
        }

        set
        {
            if (this.m_art_bez == value)
            {
                return;
            }
            this.m_art_bez = value;
        }
    }

    [JsonProperty("Menge")]
    public decimal? Menge
    {
        get
        {
            return this.m_menge;
        }

        set
        {
            // This is a lifted nullable comparison: null == null is true and returns early, while
            // null against 0 is false, so setting 0 over an unset quantity stores 0.
            if (this.m_menge == value)
            {
                return;
            }
            this.m_menge = value;
        }
    }

    [JsonProperty("Menge2")]
    public decimal? Menge2
    {
        get
        {
            return this.m_menge2;
        }

        set
        {
            if (this.m_menge2 == value)
            {
                return;
            }
            this.m_menge2 = value;
        }
    }

    /// <summary>
    /// Menge3 carries no JsonProperty, so Newtonsoft uses the property name itself as the key.
    /// </summary>
    public decimal? Menge3
    {
        get 
        { 
            return this.m_menge3;
        }

        set
        {
            if (this.m_menge3 == value)
            {
                return;
            }
            this.m_menge3 = value;
        }
    }

    [JsonProperty("Preis")]
    public decimal Preis
    {
        get 
        { 
            return this.m_preis;
        }

        set
        {
            if (this.m_preis == value)
            {
                return;
            }
            this.m_preis = value;
        }
    }

    [JsonProperty("Kommentar")]
    public string Kommentar
    {
        get 
        { 
            return this.m_kommentar;
        }

        set
        {
            if (this.m_kommentar == value)
            {
                return;
            }
            this.m_kommentar = value;
            // Only null and "" count as no comment. The text is not trimmed, so a single space
            // sets the flag to true.
            if (this.m_kommentar != null && this.m_kommentar != "")
            {
                this.m_has_kommentar = true;
            }
            else
            {
                this.m_has_kommentar = false;
            }
        }
    }

    /// <summary>
    /// The JSON key is lowercase "status", and the value is text here, unlike the integer Status of
    /// the head class.
    /// </summary>
    [JsonProperty("status")]
    public string Status
    {
        get { return this.m_status; }

        set
        {
            if (this.m_status == value)
            {
                return;
            }
            this.m_status = value;
        }
    }

    /// <summary>
    /// There is no setter; the value comes only from the Kommentar setter and cannot be set on its
    /// own.
    /// </summary>
    public bool HasKommentar
    {
        get { return this.m_has_kommentar; }
    }
}
