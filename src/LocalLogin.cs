/// <summary>
/// Class for local login
/// </summary>

public class LocalLogin
{
    //properties
    public string User { get; set; }
    public string Name { get; set; }
    public string Pwd { get; set; }
}
