namespace SyleFen.DataLayer.Models;
/// <summary>
/// Key and value pair scoped to a user by UserId.
/// </summary>
public class Setting
{
    public int Id { get; set; }
    public int UserId { get; set; }
    public string KeyName { get; set; } = "";
    public string Value { get; set; } = "";
    public string Title { get; set; } = "";
}
