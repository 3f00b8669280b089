namespace SyleFen.DataLayer.Models;
/// <summary>
/// Pairs a policy id with its name for a user.
/// </summary>
public class UserPolicy
{
    public int PolicyId { get; set; }
    public string PolicyName { get; set; } = "";
}
