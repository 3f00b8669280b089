/*
 * Holds a person group's Id, its Number and a Title.
 */
namespace SyleFen.DataLayer.Models;

public class PersonGroup
{
    public int Id { get; set; }
    public int Number { get; set; }
    public string Title { get; set; } = "";
}
