namespace SyleFen.Application.Models.Wp;

/// <summary>
/// A shop user's meta entry, as the shop plugin stores it.
/// </summary>
public class UserMeta
{
    public ulong? id { get; set; }
    public ulong? user_id { get; set; }
    public string key { get; set; }
    public string value { get; set; }
}
