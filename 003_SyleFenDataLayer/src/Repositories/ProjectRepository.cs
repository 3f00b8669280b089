/*
 * Runs the STP_API_SelectProjects stored procedure on the context's shared connection, passing the
 * credential's user id, user type and application type. Its rows come back mapped to Project by
 * column name, and no rows gives an empty list.
 */
using Dapper;
using Microsoft.Extensions.Logging;
using SyleFen.DataLayer.Context;
using SyleFen.DataLayer.Models;

namespace SyleFen.DataLayer.Repositories;

public class ProjectRepository(DatabaseContext context, ILogger logger) : GenericRepository(context, logger), IProjectRepository
{
    public async Task<List<Project>> STP_API_SelectProjects(CredentialModel credential)
    {
        var parameters = new DynamicParameters();
        parameters = credential.AddToParameters(parameters);

        return [.. await Context.Connection.Value.QueryAsync<Project>("STP_API_SelectProjects", parameters,
            commandType: System.Data.CommandType.StoredProcedure)];
    }
}
