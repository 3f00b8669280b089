namespace SyleFen.Application.Models;

public class InsertPersonResponseModel
{
    public int LocalId { get; set; }
    public int AccountId { get; set; }
    public int ContactId { get; set; }
    public List<InsertedIdModel> ContactDetails { get; set; } = new();
}
