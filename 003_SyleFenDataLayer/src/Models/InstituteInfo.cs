/*
 * Holds an institute's descriptive strings: Name, Tel, Fax, Address, Title, PostalCode, MeliCode,
 * EghtesadiCode, UpComment and DownComment. Each defaults to an empty string, so none starts null.
 */
namespace SyleFen.DataLayer.Models;

public class InstituteInfo
{
    public string Name { get; set; } = "";
    public string Tel { get; set; } = "";
    public string Fax { get; set; } = "";
    public string Address { get; set; } = "";
    public string Title { get; set; } = "";
    public string PostalCode { get; set; } = "";
    public string MeliCode { get; set; } = "";
    public string EghtesadiCode { get; set; } = "";
    public string UpComment { get; set; } = "";
    public string DownComment { get; set; } = "";
}
