namespace SyleFen.DataLayer.Models;
/// <summary>
/// Column layout for a report grid. Show is a string here but a bool in ReportField, so values do
/// not map straight across between the two.
/// </summary>
public class ReportDesign
{
    public string Key { get; set; } = "";
    public string Field { get; set; } = "";
    public string Title { get; set; } = "";
    public string Align { get; set; } = "";
    public string Show { get; set; } = "";
    public double FontSize { get; set; }
    public double Width { get; set; }
    public string Background { get; set; } = "";
    public string Color { get; set; } = "";
    public bool Search { get; set; }
    public string Type { get; set; } = "";
    public string Format { get; set; } = "";
    public int Sort { get; set; }
    public bool ShowTitle { get; set; }
    public bool IsKey { get; set; }
}
/// <summary>
/// Stored layout of one report column, tied to its report by ReportId. Sort gives the column order.
/// </summary>
public class ReportField
{
    public int Id { get; set; }
    public int ReportId { get; set; }
    public string Key { get; set; } = "";
    public string Field { get; set; } = "";
    public string Title { get; set; } = "";
    public string Align { get; set; } = "";
    public bool Show { get; set; }
    public double FontSize { get; set; }
    public double Width { get; set; }
    public string Background { get; set; } = "";
    public string Color { get; set; } = "";
    public bool Search { get; set; }
    public string Type { get; set; } = "";
    public string Format { get; set; } = "";
    public int Sort { get; set; }
    public bool ShowTitle { get; set; }
}
/// <summary>
/// Report header. STP and STP_Footer hold text per report, and Image is optional.
/// </summary>
public class ReportInfo
{
    public int Id { get; set; }
    public string Key { get; set; } = "";
    public string Title { get; set; } = "";
    public string Position { get; set; } = "";
    public string Url { get; set; } = "";
    public string STP { get; set; } = "";
    public string STP_Footer { get; set; } = "";
    public byte[]? Image { get; set; }
    public bool IsOffline { get; set; }

}
