/*
 * Plain notification record with a long sequence number under the lowercase key "sequenz", flags
 * for read, deleted, push and import, and both dates kept as text. getDatum converts Datum through
 * Utils.DateTimeParse on every call, and nothing is cached.
 */
using System;
using Newtonsoft.Json;

/// <summary>
/// Class for notifications
/// </summary>
public class Notification 
{ 
    public string ID { get; set; }

    [JsonProperty("sequenz")]
    public long Sequenz { get; set; }
    
    public string Typ { get; set; }

    public int KompID { get; set; }

    public string KompTyp { get; set; }

    public string Datum { get; set; }
    
    public string Betreff { get; set; }
    
    public string Message { get; set; }

    public bool KzGelesen { get; set; }

    public bool KzGeloescht { get; set; }

    public bool KzPush { get; set; }

    public string LA_Datum { get; set; }

    public DateTime getDatum()
    {
        return Utils.DateTimeParse(Datum);
    }

    public bool KzImport { get; set; }
}
