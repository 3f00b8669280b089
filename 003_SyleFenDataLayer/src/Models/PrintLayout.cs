/*
 * Holds one print layout: its Key, Title, LayoutData, Type and Printer, all strings defaulting to
 * empty.
 */
namespace SyleFen.DataLayer.Models;

public class PrintLayout
{
    public string Key { get; set; } = "";
    public string Title { get; set; } = "";
    public string LayoutData { get; set; } = "";
    public string Type { get; set; } = "";
    public string Printer { get; set; } = "";
}
