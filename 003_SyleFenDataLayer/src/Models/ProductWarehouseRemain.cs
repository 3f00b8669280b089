namespace SyleFen.DataLayer.Models;
/// <summary>
/// Remaining stock per warehouse, as both a number and a display string.
/// </summary>
public class ProductWarehouseRemain
{
    public int ProductId { get; set; }
    public int WareHouseId { get; set; }
    public int CountNumber { get; set; }
    public string StringRemain { get; set; } = "";
}
