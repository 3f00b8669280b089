using System.Data;

namespace SyleFen.DataLayer.DbTypes;

public class ProductVariationType
{
    public int Id { get; set; }
    public int? Size { get; set; }
    public int? Color { get; set; }
}
public static class ProductVariationTypeExtension
{
    /// <summary>
    /// Builds an id, size and colour table. Column order must match the database type, because rows
    /// are added by position.
    /// </summary>
    public static DataTable ConvertToTable(this List<ProductVariationType> list)
    {
        var tbl = new DataTable();
        tbl.Columns.Add("Id", typeof(Int32));
        tbl.Columns.Add("Size", typeof(Int32));
        tbl.Columns.Add("Color", typeof(Int32));
        foreach (var item in list)
        {
            // Null size or colour values are stored in the table as DBNull.
            tbl.Rows.Add(item.Id, item.Size, item.Color);
        }
        return tbl;
    }
}
