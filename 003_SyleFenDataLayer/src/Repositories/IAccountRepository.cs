using SyleFen.DataLayer.Context;
using SyleFen.DataLayer.Models;
using SyleFen.Infrastructure.Enumeration;

namespace SyleFen.DataLayer.Repositories;
public interface IAccountRepository : IGenericRepository
{
    /// <summary>
    /// Creates a level-one account and returns its new id.
    /// </summary>
    Task<int> STP_API_InsertAccountL1(CredentialModel credential, string title, decimal credit, UserSecLevels userSecLevel, int code0);
    /// <summary>
    /// Attaches person details, images and optional group, visitor, zone, way and referer links to
    /// an account.
    /// </summary>
    Task STP_API_InsertPersonAccount(CredentialModel credential, int accountId, int? groupId1, int? groupId2, int? groupId3, int? groupId4, string comment, long? code, int contactId, int salePriceNoId, int? visitorId, int? zoneId, int? wayId, int? refererId, bool blackList, byte[] signatureImage, byte[] personImage);
    Task<List<AccountsL0>> STP_API_SelectAccountsL0(CredentialModel credential);
    Task<List<AccountsL1>> STP_API_SelectAccountsL1(CredentialModel credential);
}
