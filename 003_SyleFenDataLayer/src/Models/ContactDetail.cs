/*
 * Pairs an integer Id with a Title that defaults to empty.
 */
namespace SyleFen.DataLayer.Models;

public class ContactDetail
{
    public int Id { get; set; }
    public string Title { get; set; } = "";
}
