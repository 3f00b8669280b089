/*
 * Loads users, policy lists and visitor ids through stored procedures. Most methods send the
 * credential parameters on the context's shared connection. STP_API_SelectUsers takes only an
 * ApplicationType and can run on its own connection built from a supplied connection string. The
 * two user reads copy chosen columns from untyped rows into User by name, while the policy and
 * visitor methods let Dapper map rows directly.
 */
using Dapper;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Logging;
using Microsoft.IdentityModel.Tokens;
using SyleFen.DataLayer.Context;
using SyleFen.DataLayer.Models;
using SyleFen.Infrastructure.Enumeration;

namespace SyleFen.DataLayer.Repositories;

public class UserRepository(DatabaseContext context, ILogger logger) : GenericRepository(context, logger), IUserRepository
{
    public async Task<User?> STP_API_GetUser(CredentialModel credential)
    {
        var parameters = new DynamicParameters();
        parameters = credential.AddToParameters(parameters);

        // The untyped Dapper row is read as IDictionary<string, object>; the casts below throw if
        // a column is missing or holds a different type.
        IDictionary<string, object>? user = (await Context.Connection.Value.QueryAsync("STP_API_GetUser", parameters,
            commandType: System.Data.CommandType.StoredProcedure)).FirstOrDefault();

        // No row for these credentials is returned as null rather than as an empty User.
        if (user is null)
        {
            return null;
        }

        return new User
        {
            Id = (int)user["UserId"],
            Name = (string)user["UserName"],
            PassWord = (string)user["PassWord"],
            SecureLevel = (int)user["SecureLevel"],
        };
    }

    public async Task<List<UserPolicy>> STP_API_GetUserPolicy(CredentialModel credential)
    {
        var parameters = new DynamicParameters();
        parameters = credential.AddToParameters(parameters);

        return [.. await Context.Connection.Value.QueryAsync<UserPolicy>("STP_API_GetUserPolicy", parameters,
            commandType: System.Data.CommandType.StoredProcedure)];
    }

    public async Task<List<UserPolicy>> STP_API_SelectPolicies(CredentialModel credential)
    {
        var parameters = new DynamicParameters();
        parameters = credential.AddToParameters(parameters);

        return [.. await Context.Connection.Value.QueryAsync<UserPolicy>("STP_API_SelectPolicys", parameters,
            commandType: System.Data.CommandType.StoredProcedure)];
    }

    public async Task<List<User>> STP_API_SelectUsers(ApplicationType applicationType, string? connectionString)
    {
        var parameters = new DynamicParameters();
        parameters.Add("ApplicationType", applicationType);

        var users = new List<User>();

        // With a non-empty connection string, the query runs on a new connection opened
        // synchronously here; otherwise it uses the context's shared connection.
        SqlConnection connection;
        if (!connectionString.IsNullOrEmpty())
        {
            connection = new SqlConnection(connectionString);
            connection.Open();
        }
        else
        {
            connection = Context.Connection.Value;
        }

        try
        {
            var res = await connection.QueryAsync("STP_API_SelectUsers", parameters,
                commandType: System.Data.CommandType.StoredProcedure);

            foreach (var item in res.ToList())
            {
                // Only UID and UName are copied, so PassWord and SecureLevel stay unset on the
                // users in this list.
                var row = (IDictionary<string, object>)item;

                users.Add(new User
                {
                    Id = (int)row["UID"],
                    Name = (string)row["UName"],
                });
            }
        }
        finally
        {
            // Only the dedicated connection is closed and disposed here, also when the query or a
            // cast throws; the shared context connection stays open for the context's other queries.
            if (!connectionString.IsNullOrEmpty())
            {
                connection.Close();
                connection.Dispose();
            }
        }

        return users;
    }

    public async Task<List<int>> STP_API_SelectVisitor(CredentialModel credential)
    {
        var parameters = new DynamicParameters();
        parameters = credential.AddToParameters(parameters);

        // Dapper maps the first column of each row to an int, giving a plain list of ids.
        return [.. await Context.Connection.Value.QueryAsync<int>("STP_API_SelectVisitor", parameters,
            commandType: System.Data.CommandType.StoredProcedure)];
    }

    /// <summary>
    /// Built the same way as the two policy methods above, but runs STP_API_UserPolicys; the three
    /// policy calls differ only in the procedure name.
    /// </summary>
    public async Task<List<UserPolicy>> STP_API_UserPolicies(CredentialModel credential)
    {
        var parameters = new DynamicParameters();
        parameters = credential.AddToParameters(parameters);

        return [.. await Context.Connection.Value.QueryAsync<UserPolicy>("STP_API_UserPolicys", parameters,
            commandType: System.Data.CommandType.StoredProcedure)];
    }
}
