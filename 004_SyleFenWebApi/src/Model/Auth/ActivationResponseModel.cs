/*
 * Holds an activation token, its expiration time and an IP string; the strings default to empty.
 */
using System;

namespace SyleFen.WebApi.Model.Auth
{
    public class ActivationResponseModel
    {
        public string ActivationToken { get; set; } = "";
        public DateTime ExpirationDate { get; set; }
        public string Ip { get; set; } = "";
    }
}
