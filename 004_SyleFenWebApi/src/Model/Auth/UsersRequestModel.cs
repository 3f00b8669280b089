/*
 * Holds an activation token, an institute key and an application type; both strings default to
 * empty.
 */
using SyleFen.Infrastructure.Enumeration;

namespace SyleFen.WebApi.Model.Auth
{
    public class UsersRequestModel
    {
        public string ActivationToken { get; set; } = "";
        public string InstituteKey { get; set; } = "";
        public ApplicationType ApplicationType { get; set; }
    }
}
