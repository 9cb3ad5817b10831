/*
 * Ties one decimal price to a component id, component type and article id, with JSON keys fixed by
 * attributes (KompID serializes as "KompId"). KompID and ArtID use plain pass-through accessors,
 * while KompTyp and Preis return early on an unchanged value. Either way, the field ends equal to
 * the value assigned.
 */
using Newtonsoft.Json;

/// <summary>
/// Class for prices
/// </summary>
public class KundePreise
{
    // Fields
    private int m_komp_id;
    private int m_art_id;
    private string m_komp_typ;
    private decimal m_preis;

    // Properties

    [JsonProperty("KompId")]
    public int KompID
    {
        get { return m_komp_id; }
        set { m_komp_id = value; }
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

    [JsonProperty("ArtID")]
    public int ArtID
    {
        get { return m_art_id; }
        set { m_art_id = value; }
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
}
