namespace SyleFen.DataLayer.Models;
/// <summary>
/// Way lookup row.
/// </summary>
public class Way
{
    public int Id { get; set; }
    public string Title { get; set; } = "";
}
