namespace SyleFen.Application.Models;

public class InsertDocumentResponseModel
{
    public int LocalId { get; set; }
    public int DocumentId { get; set; }
    public List<InsertedIdModel> Items { get; set; } = new();
}
