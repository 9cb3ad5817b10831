/// <summary>
/// Class for sortiment
/// </summary>
public class Sortiment
{
    // Properties
    public int Id { get; set; }
    public string Bezeichnung { get; set; }
}
