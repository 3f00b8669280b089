namespace SyleFen.Application.Models;

public class UpdateDocumentId
{
    public int InvoiceId { get; set; }
    public int DocumentId { get; set; }
}
