namespace SyleFen.Application.Models;

public class InsertInvoiceResponseModel
{
    public int LocalId { get; set; }
    public int InvoiceId { get; set; }
    public List<InsertedIdModel> Items { get; set; } = new();
    public List<InsertedIdModel> Expenses { get; set; } = new();
}
