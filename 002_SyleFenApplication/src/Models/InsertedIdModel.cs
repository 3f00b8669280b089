namespace SyleFen.Application.Models;

/// <summary>
/// The id the database gave a row, against the client's local id for it.
/// </summary>
public class InsertedIdModel
{
    public int LocalId { get; set; }
    public int Id { get; set; }
}
