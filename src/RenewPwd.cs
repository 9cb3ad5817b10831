using Newtonsoft.Json;

/// <summary>
/// Class for change password request
/// </summary>

public class RenewPwd
{
    //properties
    public string UserName { get; set; }
    public string OldPwd { get; set; }
    public string NewPwd { get; set; }
}
