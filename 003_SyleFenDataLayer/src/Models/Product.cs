using System.ComponentModel.DataAnnotations;

namespace SyleFen.DataLayer.Models;
/// <summary>
/// Flat product record with up to three units, five sale price tiers and four optional group links.
/// Title must be present to pass validation, even though its type allows null.
/// </summary>
public class Product
{
    public int Id { get; set; }
    [Required]
    public string? Title { get; set; }
    public string? Code { get; set; }
    public string? BarCode { get; set; }
    public int Type { get; set; }
    public string? FstUnit { get; set; }
    public string? SecUnit { get; set; }
    public string? ThirdUnit { get; set; }
    public decimal ThirdUnitRate { get; set; }
    public decimal UnitRate { get; set; }
    public decimal SalePrice1 { get; set; }
    public decimal SalePrice2 { get; set; }
    public decimal SalePrice3 { get; set; }
    public decimal SalePrice4 { get; set; }
    public decimal SalePrice5 { get; set; }
    public decimal VisitorPer { get; set; }
    public string? Comment { get; set; }
    public decimal DiscontPer { get; set; }
    public decimal UserPrice { get; set; }
    public int? GroupId1 { get; set; }
    public int? GroupId2 { get; set; }
    public int? GroupId3 { get; set; }
    public int? GroupId4 { get; set; }
    public decimal TaxPer { get; set; }
    public int DefaultWareHouse { get; set; }
    public decimal OrderPoint { get; set; }
    [Required]
    public bool SerialNo { get; set; }
    public decimal Weight { get; set; }
    /// <summary>
    /// Declared non-null without a real default, so a reader or mapper must always set Term.
    /// </summary>
    public string Term { get; set; } = null!;
    public decimal NonOrderPoint { get; set; }
    public byte[]? Image1 { get; set; }
    public byte[]? Image2 { get; set; }
    public int Count { get; set; }
}
