namespace SyleFen.Application.Models.Wp;

public class ActivationLoginWpModel
{
    public string Code { get; set; } = "";
    public string? DeviceCode { get; set; }
    public string? DeviceInfo { get; set; }
    public int UserId { get; set; }
    public string Password { get; set; } = "";
    public string InstituteKey { get; set; } = "";
}
