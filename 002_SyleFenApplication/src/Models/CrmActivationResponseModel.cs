namespace SyleFen.Application.Models;

/// <summary>
/// The licence server's answer to an activation or a verification.
/// </summary>
public class CrmActivationResponseModel
{
    public ApiStatusResponse Status { get; set; }
    public string ActivationToken { get; set; } = "";
    public DateTime ExpirationDate { get; set; }
    public string Ip { get; set; } = "";
}
