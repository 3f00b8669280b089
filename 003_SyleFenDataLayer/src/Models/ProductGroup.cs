namespace SyleFen.DataLayer.Models;
/// <summary>
/// Product group identified by both Id and Number.
/// </summary>
public class ProductGroup
{
    public int Id { get; set; }
    public int Number { get; set; }
    public string Title { get; set; } = "";
}
