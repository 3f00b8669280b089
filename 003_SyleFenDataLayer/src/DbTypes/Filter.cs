namespace SyleFen.DataLayer.DbTypes;

/// <summary>
/// Field and value pair, both defaulting to empty.
/// </summary>
public class Filter
{
    public string Field { get; set; } = "";
    public string Value { get; set; } = "";
}
