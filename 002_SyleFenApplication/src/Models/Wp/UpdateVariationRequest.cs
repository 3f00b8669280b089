namespace SyleFen.Application.Models.Wp;

/// <summary>
/// A new quantity for a product, or for one of its size and colour variations.
/// </summary>
public class UpdateVariationRequest
{
    public int ProductId { get; set; }
    public int? Size { get; set; }
    public int? Color { get; set; }
    public int? Quantity { get; set; }
}
