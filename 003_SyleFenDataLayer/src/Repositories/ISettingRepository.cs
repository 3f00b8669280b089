using SyleFen.DataLayer.Models;

namespace SyleFen.DataLayer.Repositories;

/// <summary>
/// Settings data contract. A setting is found by key name and may belong to one user. If
/// settingUserId is left null, the call is not tied to a specific user, so a value written without
/// it is not the same entry as a per-user value under the same key. The set call both creates and
/// saves, so it can be used whether or not the setting already exists.
/// </summary>
public interface ISettingRepository : IGenericRepository
{
    /// <summary>
    /// نمایش تنظیمات 
    /// </summary>
    /// <param name="credential">اطلاعات نویسه گردان مربوط به کاربر متصل شونده</param>
    /// <param name="keyName">نام تنطیم</param>
    /// <param name="settingUserId">کد کاربر</param>
    Task<Setting> STP_API_GetSetting(CredentialModel credential, string keyName, int? settingUserId = null);

    /// <summary>
    /// نمایش تنظیمات ژیره ای
    /// </summary>
    /// <param name="credential">اطلاعات نویسه گردان مربوط به کاربر متصل شونده</param>
    /// <param name="keyName">نام تنطیم</param>
    /// <param name="settingUserId">کد کاربر</param>
    Task<List<Setting>> STP_API_GetSettings(CredentialModel credential, string keyName, int? settingUserId = null);

    /// <summary>
    /// روالی جهت ایجاد و دخیره تنظیمات
    /// </summary>
    /// <param name="credential">اطلاعات نویسه گردان مربوط به کاربر متصل شونده</param>
    /// <param name="keyName">نام تنطیم</param>
    /// <param name="value">مقدار</param>
    /// <param name="title">عنوان</param>
    /// <param name="settingUserId">کد کاربر</param>
    Task STP_API_SetSettings(CredentialModel credential,  string keyName, string value, string title = "", int? settingUserId = null);
}
