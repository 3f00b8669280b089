/*
 * Holds one dashboard entry as KeyName, Value and Title strings, all empty by default.
 */
namespace SyleFen.DataLayer.Models;

public class DashboardData
{
    public string KeyName { get; set; } = "";
    public string Value { get; set; } = "";
    public string Title { get; set; } = "";
}
