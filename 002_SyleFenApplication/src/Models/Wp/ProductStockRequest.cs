namespace SyleFen.Application.Models.Wp;

/// <summary>
/// The shop's cart, to check against one warehouse's stock.
/// </summary>
public class ProductStockRequest
{
    public int WarehouseId { get; set; }
    public List<ProductStockItem> Products { get; set; } = new();
}

public class ProductStockItem
{
    public int ProductId { get; set; }
    public string ProductSku { get; set; } = "";
    public ulong VariationId { get; set; }
    public decimal Quantity { get; set; }
}
