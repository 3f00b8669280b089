/*
 * Holds the current session's credential and whether it is authenticated.
 */
using SyleFen.DataLayer.Models;

namespace SyleFen.Application.Interfaces;

public interface ISessionUser
{
    public CredentialModel Credential { get; set; }

    public bool IsAuthenticated { get; set; }
}
