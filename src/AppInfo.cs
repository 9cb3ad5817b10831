/// <summary>
/// Class for the app information the server sends with getAppInfo
/// </summary>
public class AppInfo
{
    public string CurrentVersion { get; set; }

    public string NextUpdate { get; set; }

    public int NextUpdateTime { get; set; }

    public string BildPort { get; set; }

    public string InfoLab1 { get; set; }
    public string InfoText1 { get; set; }
    public string InfoLab2 { get; set; }
    public string InfoText2 { get; set; }
    public string InfoLab3 { get; set; }
    public string InfoText3 { get; set; }
    public string InfoLab4 { get; set; }
    public string InfoText4 { get; set; }
    public string InfoLab5 { get; set; }
    public string InfoText5 { get; set; }
    public string InfoLab6 { get; set; }
    public string InfoText6 { get; set; }
}
