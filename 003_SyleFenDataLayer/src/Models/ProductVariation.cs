namespace SyleFen.DataLayer.Models;
/// <summary>
/// Quantity for one size and colour combination of a product.
/// </summary>
public class ProductVariation
{
    public int ProductId { get; set; }
    public int? Size { get; set; }
    public int? Color { get; set; }
    public decimal? Quantity { get; set; }
}
