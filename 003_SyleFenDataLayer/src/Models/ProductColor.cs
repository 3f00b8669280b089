namespace SyleFen.DataLayer.Models;
/// <summary>
/// Holds only a colour title, with no id or product link.
/// </summary>
public class Color
{
    public string Title { get; set; } = "";
}
public class ProductColor
{
    public int Id { get; set; }
    public int ProductId { get; set; }
    public string Title { get; set; } = "";
}
