/*
 * Plain data holder for a document head: identifiers, component id and type, a Datum kept as text,
 * status, totals of quantity and value, and user names with DateTime stamps for EA and LA. It has
 * no attributes, so Newtonsoft uses the property names.
 */
using System;
using Newtonsoft.Json;

/// <summary>
/// Class for documents head (orders, supplies, tours, deliveries,collections)
/// </summary>

public class BeweKopf
{
    // Properties
    public string ID { get; set; }
    public string BeweId { get; set; }

    public int KompID { get; set; }

    public string KompTyp { get; set; }

    public string Datum { get; set; }

    public int Status { get; set; }

    public decimal Gesamtmenge { get; set; }

    public decimal Gesamtwert { get; set; }

    public string Benu_EA { get; set; }

    public DateTime EA_Datum { get; set; }

    public string Benu_LA { get; set; }

    public DateTime LA_Datum { get; set; }

    public int ConnectStatus { get; set; }
    public bool KzImportLock { get; set; }
    public bool KzGeandert { get; set; }
}
