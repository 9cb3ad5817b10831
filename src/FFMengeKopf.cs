/*
 * Plain head record for a flurfunk document: ids, component, number, label, total quantity,
 * comment, user names with DateTime stamps for EA and LA, and a sequence number under the
 * lowercase key "sequenz". Unset DateTime members hold DateTime.MinValue.
 */
using System;
using Newtonsoft.Json;

/// <summary>
/// Class for flurfunk documents head
/// </summary>

public class FFMengeKopf
{
    // Properties
    public string ID { get; set; }

    public string BeweId { get; set; }

    public int KompID { get; set; }

    public string KompTyp { get; set; }

    public int Nr { get; set; }

    public string Bezeichnung { get; set; }

    public decimal Gesamtmenge { get; set; }

    public string Kommentar { get; set; }

    public string Benu_EA { get; set; }
    
    public DateTime EA_Datum { get; set; }
    
    public string Benu_LA { get; set; }
    
    public DateTime LA_Datum { get; set; }

    [JsonProperty("sequenz")]
    public int Sequenz { get; set; }
}
