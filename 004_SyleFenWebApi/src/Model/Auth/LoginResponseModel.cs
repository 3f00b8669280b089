/*
 * Returns a token, a name, a numeric secure level and UserPolicy roles; Roles starts as an empty
 * list, not null.
 */
using System.Collections.Generic;
using SyleFen.DataLayer.Models;

namespace SyleFen.WebApi.Model.Auth
{
    public class LoginResponseModel
    {
        public string Token { get; set; } = "";
        public string Name { get; set; } = "";
        public int SecureLevel { get; set; }

        public List<UserPolicy> Roles { get; set; } = new();
    }
}
