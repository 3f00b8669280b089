/*
 * Carries the login inputs: activation token, institute key, password, code, device code, a
 * numeric user id and the application type. The strings default to empty and UserId to 0.
 */
using SyleFen.Infrastructure.Enumeration;

namespace SyleFen.WebApi.Model.Auth
{
    public class LoginRequestModel
    {
        public string ActivationToken { get; set; } = "";
        public string InstituteKey { get; set; } = "";
        public string Password { get; set; } = "";
        public string Code { get; set; } = "";
        public string DeviceCode { get; set; } = "";
        public int UserId { get; set; }
        public ApplicationType ApplicationType { get; set; }
    }
}
