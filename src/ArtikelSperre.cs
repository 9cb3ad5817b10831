/// <summary>
/// Block period stored as raw strings, which Artikel.isArtikelGesperrt parses on each call.
/// </summary>
public class ArtikelSperre
{
    public string gilt_ab { get; set; }
    public string gilt_bis { get; set; }
}
