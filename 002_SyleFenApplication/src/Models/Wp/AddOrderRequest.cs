namespace SyleFen.Application.Models.Wp;

/// <summary>
/// An order placed in the shop, posted by the shop plugin; ids are the shop's.
/// </summary>
public class AddOrderRequest
{
    public ulong OrderId { get; set; }
    public ulong? CustomerId { get; set; }
    public bool Paid { get; set; }
    public string? TransactionId { get; set; }
    public string? PaymentMethod { get; set; }
    public decimal Total { get; set; }
    public List<AddOrderItem> Items { get; set; } = new();
}

public class AddOrderItem
{
    public ulong ProductId { get; set; }
    public ulong VariationId { get; set; }
    public string ProductSku { get; set; } = "";
    public decimal Quantity { get; set; }
    public decimal Price { get; set; }
}
