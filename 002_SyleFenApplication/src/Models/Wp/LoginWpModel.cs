namespace SyleFen.Application.Models.Wp;

/// <summary>
/// Sent by the shop plugin: the licence and user to log in with, and how to reach the shop.
/// </summary>
public class LoginWpModel
{
    public string Code { get; set; } = "";
    public string? ActivationToken { get; set; }
    public string? DeviceCode { get; set; }
    public string? DeviceInfo { get; set; }
    public int UserId { get; set; }
    public string Password { get; set; } = "";
    public string InstituteKey { get; set; } = "";
    public string? WordpressApiUrl { get; set; }
    public string? WordpressApiUser { get; set; }
    public string? WordpressApiSecret { get; set; }
    public string? WoocommerceApiConsumerKey { get; set; }
    public string? WoocommerceApiConsumerSecret { get; set; }
    public string? WordpressDatabase_NAME { get; set; }
    public string? WordpressDatabase_USER { get; set; }
    public string? WordpressDatabase_PASSWORD { get; set; }
    public string? WordpressDatabase_HOST { get; set; }
    public string? SERVER_ADDR { get; set; }
    public string? PublicIp { get; set; }
}
