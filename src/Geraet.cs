/*
 * Holds an id, a type and an LA DateTime, each behind a setter that returns early when the new
 * value equals the stored one. The JSON keys are "id", "typ" and "LA_Datum" as written. An
 * LA_Datum that is never assigned stays at DateTime.MinValue, the default for a DateTime field.
 */
using System;

using Newtonsoft.Json;

public class Geraet 
{
    private string m_id;
    private string m_typ;
    private DateTime m_la_datum;
    
    [JsonProperty("id")]
    public string Id
    {
        get 
        { 
            return this.m_id;
        }

        set
        {
            if (this.m_id == value)
            {
                return;
            }
            this.m_id = value;
        }
    }

    [JsonProperty("typ")]
    public string Typ
    {
        get 
        { 
            return this.m_typ;
        }
        
        set
        {
            if (this.m_typ == value)
            {
                return;
            }
            this.m_typ = value;
        }
    }

    [JsonProperty("LA_Datum")]
    public DateTime LA_Datum
    {
        get 
        { 
            return this.m_la_datum;
        }
        
        set
        {
            if (this.m_la_datum == value)
            {
                return;
            }
            this.m_la_datum = value;
        }
    }
}
