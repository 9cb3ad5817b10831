using Newtonsoft.Json;

/// <summary>
/// Class for UI custom colors
/// </summary>
public class LayoutColor
{
    //properties
    public string App { get; set; }
    public string Theme { get; set; }
    public int ThemeIndex { get; set; }
    public string ThemeColor { get; set; }
}
