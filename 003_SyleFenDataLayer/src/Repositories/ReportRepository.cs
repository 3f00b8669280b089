/*
 * Reads report metadata through fixed stored procedures, each taking the credential parameters;
 * the single-report lookups also take a ReportKey. Report queries run through a stored procedure
 * whose name the caller supplies. Report adds paging, sorting, AccountId and filter parameters and
 * returns untyped Dapper rows, so reports with any set of columns share one method.
 */
using Dapper;
using Microsoft.Extensions.Logging;
using SyleFen.DataLayer.Context;
using SyleFen.DataLayer.Models;

namespace SyleFen.DataLayer.Repositories;

public class ReportRepository(DatabaseContext context, ILogger logger) : GenericRepository(context, logger), IReportRepository
{
    /// <summary>
    /// Returns the first row mapped to ReportInfo, or null when the procedure yields no row; any
    /// extra rows are ignored.
    /// </summary>
    public async Task<ReportInfo?> STP_API_GetReport(CredentialModel credential, string reportKey)
    {
        var parameters = new DynamicParameters();
        parameters = credential.AddToParameters(parameters);
        parameters.Add("ReportKey", reportKey);

        return (await Context.Connection.Value.QueryAsync<ReportInfo>("STP_API_GetReport", parameters,
            commandType: System.Data.CommandType.StoredProcedure)).FirstOrDefault();
    }

    public async Task<List<ReportDesign>> STP_API_GetReportDesign(CredentialModel credential, string reportKey)
    {
        var parameters = new DynamicParameters();
        parameters = credential.AddToParameters(parameters);
        parameters.Add("ReportKey", reportKey);

        return [.. await Context.Connection.Value.QueryAsync<ReportDesign>("STP_API_GetReportDesign", parameters,
            commandType: System.Data.CommandType.StoredProcedure)];
    }

    public async Task<List<ReportField>> STP_API_GetReportFields(CredentialModel credential, string reportKey)
    {
        var parameters = new DynamicParameters();
        parameters = credential.AddToParameters(parameters);
        parameters.Add("ReportKey", reportKey);

        return [.. await Context.Connection.Value.QueryAsync<ReportField>("STP_API_GetReportFields", parameters,
            commandType: System.Data.CommandType.StoredProcedure)];
    }

    public async Task<List<ReportInfo>> STP_API_SelectReports(CredentialModel credential)
    {
        var parameters = new DynamicParameters();
        parameters = credential.AddToParameters(parameters);

        return [.. await Context.Connection.Value.QueryAsync<ReportInfo>("STP_API_SelectReports", parameters,
            commandType: System.Data.CommandType.StoredProcedure)];
    }

    public async Task<List<object>> Report(CredentialModel credential, string storedProcedure, int page, int? rowsPerPage, string? sort, int? sortDirection, int? accountId, List<(string columnName, object value)> filters)
    {
        var parameters = new DynamicParameters();
        parameters = credential.AddToParameters(parameters);
        parameters.Add("Page", page);
        parameters.Add("RowsPerPage", rowsPerPage);
        parameters.Add("Sort", sort);
        parameters.Add("SortDirection", sortDirection);
        // AccountId is added when the caller gave one, or when no filter names it; with neither,
        // it goes in as null. For example, accountId 5 with filter (AccountId, 7) sends 5. With
        // accountId null and that same filter, nothing is added here and the loop below sends "7".
        if (filters.All(a => a.columnName != "AccountId") || accountId.HasValue)
        {
            parameters.Add("AccountId", accountId);
        }
        foreach (var item in filters)
        {
            // An AccountId filter is dropped only when an explicit accountId was already added.
            // Values are sent as ToString() text, so a null value throws. A filter that reuses a
            // name such as Page replaces the earlier parameter in Dapper's set.
            if (item.columnName != "AccountId" || !accountId.HasValue)
            {
                parameters.Add(item.columnName, item.value.ToString());
            }
        }

        return [.. await Context.Connection.Value.QueryAsync(storedProcedure, parameters,
            commandType: System.Data.CommandType.StoredProcedure)];
    }
}
