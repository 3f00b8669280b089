namespace SyleFen.DataLayer.Models;
/// <summary>
/// Links one extra barcode string to a product by its id.
/// </summary>
public class ProductBarcode
{
    public int ProductId { get; set; }
    public string Barcode { get; set; } = "";
}
