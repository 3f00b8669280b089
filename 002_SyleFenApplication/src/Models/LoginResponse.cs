using SyleFen.DataLayer.Models;

namespace SyleFen.Application.Models;

public class LoginResponse
{
    public string Token { get; set; } = "";
    public string Name { get; set; } = "";
    public int SecureLevel { get; set; }
    public List<UserPolicy> Roles { get; set; } = new();
}
