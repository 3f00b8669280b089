/*
 * Describes an expense type by Id and Title, with an integer Sign and a double Percent.
 */
namespace SyleFen.DataLayer.Models;

public class ExpenseType
{
    public int Id { get; set; }
    public string Title { get; set; } = "";
    public int Sign { get; set; }
    public double Percent { get; set; }
}
