namespace SyleFen.DataLayer.Models;
/// <summary>
/// Warehouse lookup row.
/// </summary>
public class Warehouse
{
    public int Id { get; set; }
    public string Title { get; set; } = "";
}
