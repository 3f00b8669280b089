/*
 * Holds a single Title, which starts as null through the null-forgiving operator until it is
 * assigned.
 */
namespace SyleFen.DataLayer.Models;

public class FinancialInstitution
{
    public string Title { get; set; } = null!;
}
