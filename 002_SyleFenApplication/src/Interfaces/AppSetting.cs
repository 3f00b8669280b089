namespace SyleFen.Application.Interfaces;

/// <summary>
/// The configuration root, bound by Program.
/// </summary>
public class AppSetting
{
    public List<Institute> Institutes { get; set; } = new();
    public string LicenceServerUrl { get; set; } = "";
    public string JwtSecretKey { get; set; } = "";
    public string ValidIssuer { get; set; } = "";
    public string ValidAudience { get; set; } = "";
}
