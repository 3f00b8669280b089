namespace SyleFen.Application.Models.Wp;

/// <summary>
/// A shop category's meta entry, as the shop plugin stores it.
/// </summary>
public class TermMeta
{
    public ulong? id { get; set; }
    public ulong? term_id { get; set; }
    public string key { get; set; }
    public string value { get; set; }
}
