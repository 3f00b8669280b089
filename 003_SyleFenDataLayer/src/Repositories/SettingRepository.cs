/*
 * Reads and writes keyed settings through stored procedures on the context's shared connection.
 * Each call sends the credential parameters plus KeyName and SettingUserId. The single and list
 * reads both call STP_API_GetSettings and differ only in how many rows they keep; writes go
 * through STP_API_SetSettings.
 */
using Dapper;
using Microsoft.Extensions.Logging;
using SyleFen.DataLayer.Context;
using SyleFen.DataLayer.Models;

namespace SyleFen.DataLayer.Repositories;

public class SettingRepository(DatabaseContext context, ILogger logger) : GenericRepository(context, logger), ISettingRepository
{
    /// <summary>
    /// Keeps only the first row from STP_API_GetSettings and returns null when none comes back. A
    /// null settingUserId is sent as a null parameter.
    /// </summary>
    public async Task<Setting?> STP_API_GetSetting(CredentialModel credential, string keyName, int? settingUserId = null)
    {
        var parameters = new DynamicParameters();
        parameters = credential.AddToParameters(parameters);
        parameters.Add("KeyName", keyName);
        parameters.Add("SettingUserId", settingUserId);

        return (await Context.Connection.Value.QueryAsync<Setting>("STP_API_GetSettings", parameters,
            commandType: System.Data.CommandType.StoredProcedure)).FirstOrDefault();
    }

    /// <summary>
    /// keyName may be null here and is then passed as a null KeyName; what rows that selects is
    /// decided by the stored procedure.
    /// </summary>
    public async Task<List<Setting>> STP_API_GetSettings(CredentialModel credential, string? keyName, int? settingUserId = null)
    {
        var parameters = new DynamicParameters();
        parameters = credential.AddToParameters(parameters);
        parameters.Add("KeyName", keyName);
        parameters.Add("SettingUserId", settingUserId);

        return [.. await Context.Connection.Value.QueryAsync<Setting>("STP_API_GetSettings", parameters,
            commandType: System.Data.CommandType.StoredProcedure)];
    }

    public async Task STP_API_SetSettings(CredentialModel credential, string keyName, string? value, string? title, int? settingUserId = null)
    {
        var parameters = new DynamicParameters();
        parameters = credential.AddToParameters(parameters);
        parameters.Add("SettingUserId", settingUserId);
        parameters.Add("KeyName", keyName);
        parameters.Add("Value", value);
        parameters.Add("Title", title);

        // The affected-row count returned by ExecuteAsync is discarded, so callers learn of a
        // failed write only through an exception.
        await Context.Connection.Value.ExecuteAsync("STP_API_SetSettings", parameters,
            commandType: System.Data.CommandType.StoredProcedure);
    }
}
