/*
 * Holds an account's Id, Title and AccountTypeId, plus double Remain and Credit values.
 */
namespace SyleFen.DataLayer.Models;

public class AccountsL1
{
    public int Id { get; set; }
    public double Remain { get; set; }
    public double Credit { get; set; }
    public int AccountTypeId { get; set; }
    public string Title { get; set; } = "";
}
