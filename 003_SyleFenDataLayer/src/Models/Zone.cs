namespace SyleFen.DataLayer.Models;
/// <summary>
/// Zone lookup row.
/// </summary>
public class Zone
{
    public int Id { get; set; }
    public string Title { get; set; } = "";
}
