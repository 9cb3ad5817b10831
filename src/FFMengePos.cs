/*
 * Plain line record carrying the same BeweId, KompID, KompTyp and Nr fields as the flurfunk head,
 * plus an article id, label, non-nullable quantity and an import date kept as text.
 */
using Newtonsoft.Json;

/// <summary>
/// Class for flurfunk document lines
/// </summary>

public class FFMengePos 
{
    // Properties
    public string ID { get; set; }
    public string BeweId {get;set;}

    public int KompID {get;set;}

    public string KompTyp {get;set;}

    public int Nr {get;set;}

    public int ArtID {get;set;}
    
    public string ArtBez {get;set;}
    
    public decimal Menge {get;set;}

    public string ImportDatum {get;set;}
}
