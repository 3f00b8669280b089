using SyleFen.DataLayer.Models;
using SyleFen.Infrastructure.Enumeration;

namespace SyleFen.DataLayer.Repositories;

/// <summary>
/// User and permission data contract. STP_API_SelectUsers is the only member here that does not
/// take a credential; it needs an application type and a raw connection string, so it can list
/// users before any user credential exists. Because of that, its result is not limited to any one
/// user's rights. The other members run as the connecting user and return that user's record,
/// policies or visitor ids.
/// </summary>
public interface IUserRepository: IGenericRepository
{
    /// <summary>
    /// اطلاعات کاربر جاری
    /// </summary>
    /// <param name="credential">اطلاعات نویسه گردان مربوط به کاربر متصل شونده</param>
    Task<User> STP_API_GetUser(CredentialModel credential);

    /// <summary>
    /// نمایش دسترسی کاربر
    /// </summary>
    /// <param name="credential">اطلاعات نویسه گردان مربوط به کاربر متصل شونده</param>
    Task<List<UserPolicy>> STP_API_GetUserPolicy(CredentialModel credential);

    /// <summary>
    ///نمایش دسترسی ها
    /// </summary>
    Task<List<UserPolicy>> STP_API_SelectPolicies(CredentialModel credential);

    /// <summary>
    /// stp_df_select_Users نمایش لیست کاربران
    /// </summary>
    Task<List<User>> STP_API_SelectUsers(ApplicationType applicationType, string connectionString);

    /// <summary>
    /// ابزار سنجش وابستگی های کاربر
    /// </summary>
    /// <param name="credential">اطلاعات نویسه گردان مربوط به کاربر متصل شونده</param>
    Task<List<int>> STP_API_SelectVisitor(CredentialModel credential);

    /// <summary>
    ///نمایش دسترسی کاربران
    /// </summary>
    /// <param name="credential">اطلاعات نویسه گردان مربوط به کاربر متصل شونده</param>
    Task<List<UserPolicy>> STP_API_UserPolicies(CredentialModel credential);
}
