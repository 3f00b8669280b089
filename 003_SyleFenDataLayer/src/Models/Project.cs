namespace SyleFen.DataLayer.Models;
/// <summary>
/// Project lookup row with a title and a description.
/// </summary>
public class Project
{
    public int Id { get; set; }
    public string Title { get; set; } = "";
    public string Description { get; set; } = "";
}
