/*
 * Declares authentication steps: verifying a code with an optional token and device details,
 * activating a code for a device, and logging in by user id, password and institute key.
 */
using SyleFen.Application.Models;
using SyleFen.Infrastructure.Enumeration;

namespace SyleFen.Application.Services;

public interface IAuthService
{
    Task<bool> Verify(ApplicationType applicationType, string code, string? activationToken, string? deviceCode, string? deviceInfo);

    Task<CrmActivationResponseModel> Activation(string code, string? deviceCode, string? deviceInfo);

    Task<LoginResponse> Login(ApplicationType applicationType, int userId, string password, string instituteKey);
}
