using SyleFen.DataLayer.Context;
using System.Text.Json.Serialization;
using Dapper;
using SyleFen.DataLayer.Models;
using SyleFen.DataLayer.DbTypes;

namespace SyleFen.DataLayer.Repositories;
public interface IExtraRepository : IGenericRepository
{
    Task<List<DashboardData>> STP_API_DashboardData(CredentialModel credential, int accountId);
    Task<List<DashboardData>> STP_API_WP_Dashboard_SelectData(CredentialModel credential, int accountId);
    /// <summary>
    /// Sends all the points in a single call, as a table parameter.
    /// </summary>
    Task STP_API_InsertLocationPoint(CredentialModel credential, List<LocationPoint> points);
    Task STP_API_InsertLog(CredentialModel credential, string description, string address);
    Task<List<SalePriceName>> STP_API_SelectSalesPriceNames(CredentialModel credential);
    Task<List<Way>> STP_API_SelectWays(CredentialModel credential);
    Task<List<Zone>> STP_API_SelectZones(CredentialModel credential);
    Task<List<PrintLayout>> STP_API_SelectPrintLayouts(CredentialModel credential);
    /// <summary>
    /// Returns null when no program information exists.
    /// </summary>
    Task<InstituteInfo?> STP_API_selectProgramInformation(CredentialModel credential);
}
