using System.Data;

namespace SyleFen.DataLayer.DbTypes;

public class LocationPoint
{
    public int UserId { get; set; }
    public decimal Lat { get; set; }
    public decimal Lang { get; set; }
    public DateTime Date { get; set; }
    public int? InvoiceId { get; set; }
    public int? DocumentId { get; set; }
}
public static class LocationPointExtension
{
    /// <summary>
    /// Builds a table whose column order must match the database table type, because rows are added
    /// by position.
    /// </summary>
    public static DataTable ConvertToTable(this List<LocationPoint> list)
    {
        var tbl = new DataTable();
        tbl.Columns.Add("UserId", typeof(Int32));
        tbl.Columns.Add("Lat", typeof(Decimal));
        tbl.Columns.Add("Lang", typeof(Decimal));
        tbl.Columns.Add("Date", typeof(DateTime));
        tbl.Columns.Add("InvoiceId", typeof(Int32));
        tbl.Columns.Add("DocumentId", typeof(Int32));
        foreach (var item in list)
        {
            // Null InvoiceId or DocumentId values are stored in the table as DBNull.
            tbl.Rows.Add(item.UserId, item.Lat, item.Lang, item.Date, item.InvoiceId, item.DocumentId);
        }
        return tbl;
    }
}
