/*
 * Wraps a set of stored procedures behind IExtraRepository using Dapper on the connection held by
 * the shared DatabaseContext. Each method builds a parameter set, lets the credential add its
 * values first, appends its own arguments by name and runs the named procedure. Query methods map
 * result columns onto the model type by name and return a list, or a single row in one case.
 * Insert methods return nothing. No method here opens, closes or disposes the connection or starts
 * a transaction, so those concerns stay with whoever owns the context.
 */
using System.Data;
using Dapper;
using Microsoft.Extensions.Logging;
using SyleFen.DataLayer.Context;
using SyleFen.DataLayer.DbTypes;
using SyleFen.DataLayer.Models;
using SyleFen.Infrastructure.Enumeration;

namespace SyleFen.DataLayer.Repositories;
public class ExtraRepository : GenericRepository, IExtraRepository
{
    #region constructor
    /// <summary>
    /// Passes the context and logger to GenericRepository, which stores them in its public Context
    /// and Logger properties; nothing else is set up here.
    /// </summary>
    public ExtraRepository(DatabaseContext context, ILogger logger) : base(context, logger)
    {
    }
    #endregion

    /// <summary>
    /// Returns dashboard rows for one account; DashboardData is also used by
    /// STP_API_WP_Dashboard_SelectData, so both procedures must return columns named to match its
    /// properties.
    /// </summary>
    public async Task<List<DashboardData>> STP_API_DashboardData(CredentialModel credential,int accountId)
    {

        var parameters = new DynamicParameters();
        // The return value of AddToParameters replaces the local, so the credential's values are
        // in the set before AccountId is added.
        parameters = credential.AddToParameters(parameters);
        parameters.Add("AccountId", accountId);
        // With CommandType.StoredProcedure the string is sent as a procedure name rather than SQL
        // text, so it must match the database name exactly.
        var result = await Context.Connection.Value.QueryAsync<DashboardData>("STP_API_DashboardData", parameters, commandType: CommandType.StoredProcedure);

        // ToList produces the List the interface promises; a procedure that yields no rows gives
        // an empty list, not null.
        return result.ToList();
    }


    #region STP_API_WP_Dashboard_SelectData
    public async Task<List<DashboardData>> STP_API_WP_Dashboard_SelectData(CredentialModel credential, int accountId)
    {

        var parameters = new DynamicParameters();
        parameters = credential.AddToParameters(parameters);
        parameters.Add("AccountId", accountId);
        var result = await Context.Connection.Value.QueryAsync<DashboardData>("STP_API_WP_Dashboard_SelectData", parameters, commandType: CommandType.StoredProcedure);

        return result.ToList();
    }
    #endregion

    #region STP_API_InsertLocationPoint

    /// <summary>
    /// Sends every point in one call: ConvertToTable turns the list into a table, which is passed
    /// as a table-valued parameter of the database type named LocationPoint, so its columns must
    /// line up with that type.
    /// </summary>
    public async Task STP_API_InsertLocationPoint(CredentialModel credential, List<LocationPoint> points)
    {
        var parameters = new DynamicParameters();
        parameters = credential.AddToParameters(parameters);
        parameters.Add("@Point", points.ConvertToTable().AsTableValuedParameter("LocationPoint"));
        // The affected-row count from ExecuteAsync is dropped, so callers learn nothing here about
        // how many points were stored.
        await Context.Connection.Value.ExecuteAsync("STP_API_InsertLocationPoint", parameters, commandType: CommandType.StoredProcedure);
    }

    #endregion


    #region STP_API_InsertLog
    public async Task STP_API_InsertLog(CredentialModel credential, string description, string address)
    {
        var parameters = new DynamicParameters();
        parameters = credential.AddToParameters(parameters);
        parameters.Add("Description", description);
        parameters.Add("Address", address);
        await Context.Connection.Value.ExecuteAsync("STP_API_InsertLog", parameters, commandType: CommandType.StoredProcedure);
    }


    #endregion

    #region STP_API_SelectSalesPriceNames
    public async Task<List<SalePriceName>> STP_API_SelectSalesPriceNames(CredentialModel credential)
    {

        var parameters = new DynamicParameters();
        parameters = credential.AddToParameters(parameters);
        var result = await Context.Connection.Value.QueryAsync<SalePriceName>("STP_API_SelectSalesPriceNames", parameters, commandType: CommandType.StoredProcedure);

        return result.ToList();
    }
    #endregion

    #region STP_API_SelectWays
    public async Task<List<Way>> STP_API_SelectWays(CredentialModel credential)
    {

        var parameters = new DynamicParameters();
        parameters = credential.AddToParameters(parameters);
        var result = await Context.Connection.Value.QueryAsync<Way>("STP_API_SelectWays", parameters, commandType: CommandType.StoredProcedure);

        return result.ToList();
    }
    #endregion

    #region STP_API_SelectZones
    public async Task<List<Zone>> STP_API_SelectZones(CredentialModel credential)
    {

        var parameters = new DynamicParameters();
        parameters = credential.AddToParameters(parameters);
        var result = await Context.Connection.Value.QueryAsync<Zone>("STP_API_SelectZones", parameters, commandType: CommandType.StoredProcedure);

        return result.ToList();
    }
    #endregion


    #region STP_API_SelectPrintLayouts
    public async Task<List<PrintLayout>> STP_API_SelectPrintLayouts(CredentialModel credential)
    {
        var parameters = new DynamicParameters();
        parameters = credential.AddToParameters(parameters);
        var result = await Context.Connection.Value.QueryAsync<PrintLayout>("STP_API_SelectPrintLayouts", parameters, commandType: CommandType.StoredProcedure);
        return result.ToList();
    }
    #endregion

    #region STP_API_selectProgramInformation
    /// <summary>
    /// Returns the first row mapped to InstituteInfo, or null when the procedure returns no rows;
    /// any further rows are ignored.
    /// </summary>
    public async Task<InstituteInfo?> STP_API_selectProgramInformation(CredentialModel credential)
    {
        var parameters = new DynamicParameters();
        parameters = credential.AddToParameters(parameters);
        var result = await Context.Connection.Value.QueryAsync<InstituteInfo>("STP_API_selectProgramInformation", parameters, commandType: CommandType.StoredProcedure);
        return result.FirstOrDefault();
    }
    #endregion
}
