using System.Data;

namespace SyleFen.DataLayer.DbTypes;

public class Ids
{
    public int Id { get; set; }
}
public static class IdsExtension
{
    /// <summary>
    /// Builds a one-column table of ids for passing as a table-valued parameter. An empty list
    /// gives an empty table.
    /// </summary>
    public static DataTable ConvertToTable(this List<Ids> list)
    {
        var tbl = new DataTable();
        tbl.Columns.Add("Id", typeof(Int32));

        foreach (var item in list)
        {
            tbl.Rows.Add(item.Id);
        }
        return tbl;
    }
}
