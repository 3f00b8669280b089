using SyleFen.Infrastructure.Enumeration;

namespace SyleFen.Application.Models;

public class InsertInvoiceModel
{
    public int LocalId { get; set; }
    public int? CustomerId { get; set; }
    public int? VisitorId { get; set; }
    public InvoiceType InvoiceType { get; set; }
    public DateTime InvoiceDate { get; set; }
    public DateTime RegisterDateTime { get; set; }
    public string Comment { get; set; } = "";
    public int? ProjectId { get; set; }
    public bool Amani { get; set; }
    public byte[]? Signature { get; set; }
    public List<InsertInvoiceItemModel> Items { get; set; } = new();
    public List<InsertInvoiceExpenseModel> Expenses { get; set; } = new();
}

public class InsertInvoiceItemModel
{
    public int LocalId { get; set; }
    public int RowNumber { get; set; }
    public int ProductId { get; set; }
    public decimal Price { get; set; }
    public decimal Count { get; set; }
    public string Unit { get; set; } = "";
    public decimal UnitRate { get; set; }
    public decimal Quantity { get; set; }
    public decimal Offer { get; set; }
    public int? Warehouse { get; set; }
    public decimal DiscountPercent { get; set; }
    public decimal TaxPercent { get; set; }
    public decimal Width { get; set; }
    public decimal Length { get; set; }
    public string Term { get; set; } = "";
    public string Comment { get; set; } = "";
    public int? Color { get; set; }
    public int? Size { get; set; }
}

public class InsertInvoiceExpenseModel
{
    public int LocalId { get; set; }
    public int ExpenseTypeId { get; set; }
    public decimal Price { get; set; }
}
