namespace SyleFen.DataLayer.Models;
/// <summary>
/// Holds only a size title, with no id or product link.
/// </summary>
public class Size
{
    public string Title { get; set; } = "";
}
public class ProductSize
{
    public int Id { get; set; }
    public int ProductId { get; set; }
    public string Title { get; set; } = "";
}
