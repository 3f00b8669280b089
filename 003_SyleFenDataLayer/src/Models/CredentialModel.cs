/*
 * Holds the caller's user id, user type, application type and an optional institute key.
 * AddToParameters adds the first three to a Dapper parameter set and returns that same set;
 * InstituteKey is left out.
 */
using Dapper;
using SyleFen.Infrastructure.Enumeration;

namespace SyleFen.DataLayer.Models;

public class CredentialModel
{
    public int UserId { get; set; }
    public UserType UserType { get; set; }
    public ApplicationType ApplicationType { get; set; }
    public string? InstituteKey { get; set; } = "";

    public DynamicParameters AddToParameters(DynamicParameters parameters)
    {
        parameters.Add("UserId", UserId);
        parameters.Add("UserType", UserType);
        parameters.Add("ApplicationType", ApplicationType);

        return parameters;
    }
}
