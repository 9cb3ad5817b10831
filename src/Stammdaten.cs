/*
 * Plain master-data record: type, id, label, one flag, one content string and an import date kept
 * as text.
 */
using Newtonsoft.Json;

/// <summary>
/// Class for master datas
/// </summary>
public class Stammdaten {

    public string Typ { get; set; }
    public string Id { get; set; }
    public string Bezeichnung { get; set; }
    public bool kz_atkiv { get; set; }
    public string inhalt1 { get; set; }
    public string ImportDatum { get; set; }
}
