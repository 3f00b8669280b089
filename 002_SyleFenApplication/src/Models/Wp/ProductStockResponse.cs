using SyleFen.DataLayer.Models;

namespace SyleFen.Application.Models.Wp;

public class ProductStockResponse
{
    public List<ProductVariation> LackInventoryVariations { get; set; } = new();
}
