using System.IdentityModel.Tokens.Jwt;
using System.Security.Claims;
using System.Text;
using Microsoft.IdentityModel.Tokens;
using RestSharp;
using SyleFen.Application.Models;
using SyleFen.DataLayer.Models;
using SyleFen.Infrastructure.Enumeration;

namespace SyleFen.Application.Services;

/// <summary>
/// Asks the licence server whether a code and device are licensed, and logs users in to an
/// institute with a JWT that Program validates.
/// </summary>
public class AuthService : BaseService<AuthService>, IAuthService
{
    public async Task<bool> Verify(ApplicationType applicationType, string code, string? activationToken, string? deviceCode, string? deviceInfo)
    {
        var response = await AskLicenceServer("verify", new
        {
            ApplicationType = (CrmApplicationType)applicationType,
            Code = code,
            ActivationToken = activationToken,
            DeviceCode = deviceCode,
            DeviceInfo = deviceInfo
        });
        return response != null;
    }

    public Task<CrmActivationResponseModel> Activation(string code, string? deviceCode, string? deviceInfo)
    {
        return AskLicenceServer("activation", new
        {
            ApplicationType = CrmApplicationType.SyleFen,
            Code = code,
            DeviceCode = deviceCode,
            DeviceInfo = deviceInfo
        });
    }

    /// <summary>
    /// Null unless the licence server answers with status Ok.
    /// </summary>
    private async Task<CrmActivationResponseModel?> AskLicenceServer(string route, object body)
    {
        using var client = new RestClient(new RestClientOptions(CTX.AppSetting.LicenceServerUrl));
        var request = new RestRequest(route, Method.Post);
        request.AddBody(body, ContentType.Json);
        var result = await client.ExecuteAsync<CrmActivationResponseModel>(request);
        return result.IsSuccessful && result.Data?.Status == ApiStatusResponse.Ok ? result.Data : null;
    }

    /// <summary>
    /// Null for an unknown institute, an unknown user or a wrong password.
    /// </summary>
    public async Task<LoginResponse> Login(ApplicationType applicationType, int userId, string password, string instituteKey)
    {
        var institute = CTX.AppSetting.Institutes.FirstOrDefault(f => f.Key == instituteKey);
        if (institute == null)
        {
            return null;
        }
        CTX.Uow.ChangeConnectionString(institute.Db);
        var credential = new CredentialModel
        {
            UserId = userId,
            UserType = applicationType == ApplicationType.Wordpress ? UserType.Person : UserType.User,
            ApplicationType = applicationType,
            InstituteKey = instituteKey
        };
        var user = await CTX.Uow.User.Value.STP_API_GetUser(credential);
        if (user == null || user.PassWord != password)
        {
            return null;
        }
        var token = new JwtSecurityToken(
            CTX.AppSetting.ValidIssuer,
            CTX.AppSetting.ValidAudience,
            new[]
            {
                new Claim(ClaimTypes.NameIdentifier, userId.ToString()),
                new Claim(ClaimTypes.Role, credential.UserType.ToString()),
                new Claim(ClaimTypes.Actor, applicationType.ToString()),
                new Claim(ClaimTypes.System, instituteKey)
            },
            expires: DateTime.UtcNow.AddDays(7),
            signingCredentials: new SigningCredentials(
                new SymmetricSecurityKey(Encoding.UTF8.GetBytes(CTX.AppSetting.JwtSecretKey)),
                SecurityAlgorithms.HmacSha256));
        return new LoginResponse
        {
            Token = new JwtSecurityTokenHandler().WriteToken(token),
            Name = user.Name,
            SecureLevel = user.SecureLevel,
            Roles = await CTX.Uow.User.Value.STP_API_GetUserPolicy(credential)
        };
    }
}
