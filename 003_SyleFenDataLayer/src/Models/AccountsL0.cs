/*
 * Holds an account's Id, its Title (empty by default) and its TransactionType values.
 */
using SyleFen.Infrastructure.Enumeration;

namespace SyleFen.DataLayer.Models;

public class AccountsL0
{
    public int Id { get; set; }
    public TransactionType[] Types { get; set; }
    public string Title { get; set; } = "";
}
