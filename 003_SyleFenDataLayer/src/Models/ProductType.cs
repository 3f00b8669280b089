namespace SyleFen.DataLayer.Models;
/// <summary>
/// Lookup row pairing a type id with its title.
/// </summary>
public class ProductType
{
    public int Id { get; set; }
    public string Title { get; set; } = "";
}
