/*
 * Describes an invoice type by number, Title and source account ids; DesAccountTypeIds is held as
 * one string.
 */
namespace SyleFen.DataLayer.Models;

public class InvoiceTypeModel
{
    public int InvoiceType { get; set; }
    public string Title { get; set; } = "";
    public int SrcAccountId { get; set; }
    public int SrcAccountTypeId { get; set; }
    public string DesAccountTypeIds { get; set; } = "";
}
