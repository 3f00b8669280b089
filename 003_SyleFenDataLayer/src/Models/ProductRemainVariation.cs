namespace SyleFen.DataLayer.Models;
/// <summary>
/// Stock remaining for one size and colour combination. Any part may be null.
/// </summary>
public class ProductRemainVariation
{
    public int ProductId { get; set; }
    public int? Size { get; set; }
    public int? Color { get; set; }
    public double? Count { get; set; }
}
