namespace SyleFen.DataLayer.Models;
/// <summary>
/// User record. PassWord holds whatever string the store returns.
/// </summary>
public class User
{
    public int Id { get; set; }
    public int SecureLevel { get; set; }
    public string Name { get; set; } = "";
    public string PassWord { get; set; } = "";
}
