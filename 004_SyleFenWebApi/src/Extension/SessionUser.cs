/*
 * Reads the current request's claims once, at construction, into a CredentialModel holding the
 * user id, user type, application type and institute key, and sets IsAuthenticated to match. It is
 * registered as scoped, so each request builds it from its own HttpContext. A request with no
 * authenticated user gets an empty CredentialModel and IsAuthenticated false.
 */
using System;
using System.Linq;
using System.Security.Claims;
using Microsoft.AspNetCore.Http;
using SyleFen.Application.Interfaces;
using SyleFen.DataLayer.Models;
using SyleFen.Infrastructure.Enumeration;

namespace SyleFen.WebApi.Extension
{
    public class SessionUser : ISessionUser
    {
        public SessionUser(IHttpContextAccessor httpContextAccessor)
        {
            IsAuthenticated = false;

            if (httpContextAccessor.HttpContext?.User?.Identity?.IsAuthenticated == true)
            {
                var claims = httpContextAccessor.HttpContext?.User?.Claims.ToList();
                var userId = claims
                    ?.FirstOrDefault(c => c.Type ==
                                          "http://schemas.xmlsoap.org/ws/2005/05/identity/claims/nameidentifier")
                    ?.Value;
                var role = claims
                    ?.FirstOrDefault(c =>
                        c.Type == "http://schemas.microsoft.com/ws/2008/06/identity/claims/role")
                    ?.Value;
                var applicationType = claims
                    ?.FirstOrDefault(c => c.Type ==
                                          "http://schemas.xmlsoap.org/ws/2009/09/identity/claims/actor")
                    ?.Value;
                var instituteKey = claims
                    ?.FirstOrDefault(c => c.Type ==
                                          "http://schemas.xmlsoap.org/ws/2005/05/identity/claims/system")
                    ?.Value;

                // Both TryParse results are discarded: a missing or unrecognised actor claim
                // leaves the ApplicationType default, and a missing or non-numeric user id gives
                // 0, so "abc" yields UserId 0.
                Enum.TryParse(applicationType, ignoreCase: true, out ApplicationType applicationTypeValue);
                _ = int.TryParse(userId, out int userIdInt);
                // Unlike the two lines above, Enum.Parse throws when the role claim is missing or
                // names no UserType member, so construction stops instead of falling back to a
                // default.
                var userType = (UserType)Enum.Parse(typeof(UserType), role);

                // The flag is set only after all parsing succeeds, so an exception above never
                // leaves a half-filled credential marked as authenticated.
                IsAuthenticated = true;
                Credential = new CredentialModel
                {
                    UserId = userIdInt,
                    UserType = userType,
                    ApplicationType = applicationTypeValue,
                    InstituteKey = instituteKey
                };
            }
            else
            {
                this.Credential = new CredentialModel();
            }
        }

        public CredentialModel Credential { get; set; }
        public bool IsAuthenticated { get; set; }
    }
}
