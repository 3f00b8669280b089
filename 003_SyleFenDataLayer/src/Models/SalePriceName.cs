namespace SyleFen.DataLayer.Models;
/// <summary>
/// Display name for one of the sale price tiers.
/// </summary>
public class SalePriceName
{
    public int Id { get; set; }
    public string Title { get; set; } = "";
}
