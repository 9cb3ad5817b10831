/// <summary>
/// One filter entry. Function 1 = article group, 2 = allergen, 3 = other attribute (Detail "SA",
/// "ZD", "VEGE", "ALKOHOL" or "BIO"), 4 = delivery day ("t0".."t6", Monday..Sunday).
/// </summary>
public class ArtikelFilterContent
{
    public ArtikelFilterContent(int p_function, string p_value)
    {
        Function = p_function;
        Value = p_value;
        Bezeichnung = "";
        Detail = "";
    }

    public ArtikelFilterContent(int p_function, string p_value, string p_bezeichnung, string p_detail)
    {
        Function = p_function;
        Value = p_value;
        Bezeichnung = p_bezeichnung;
        Detail = p_detail;
    }

    public int Function { get; set; }
    public string Value { get; set; }
    public string Bezeichnung { get; set; }
    public string Detail { get; set; }
}
