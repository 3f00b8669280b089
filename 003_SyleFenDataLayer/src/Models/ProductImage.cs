namespace SyleFen.DataLayer.Models;
/// <summary>
/// Raw image bytes for a product. Either image may be null.
/// </summary>
public class ProductImage
{
    public int ID { get; set; }
    public byte[]? Image1 { get; set; }
    public byte[]? Image2 { get; set; }
    public DateTime? LastImageUpdate { get; set; }
}
/// <summary>
/// Reports whether each image exists without carrying its bytes.
/// </summary>
public class ProductImageStatus
{
    public int Id { get; set; }
    public bool ExistImage1 { get; set; }
    public bool ExistImage2 { get; set; }
}
