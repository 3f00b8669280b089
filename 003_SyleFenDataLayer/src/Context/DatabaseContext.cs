using Dapper;
using Microsoft.Data.SqlClient;

namespace SyleFen.DataLayer.Context;
/// <summary>
/// Holds the connection string and a lazily opened connection that is shared by all repositories
/// using this context.
/// </summary>
public class DatabaseContext : IDatabaseContext, IDisposable
{
    public DatabaseContext(string connectionString)
    {
        ConnectionString = connectionString;
    }

    public string Guid { get; set; } = null!;

    private string _connectionString;
    /// <summary>
    /// Setting the connection string replaces the lazy connection, so later calls open a new
    /// connection. A connection that was already opened is not closed here.
    /// </summary>
    public string ConnectionString
    {
        get => _connectionString;
        set
        {
            _connectionString = value;
            Connection = new Lazy<SqlConnection>(() =>
            {

                try
                {
                    var connection = new SqlConnection(_connectionString);
                    connection.Open();
                    return connection;
                }
                catch
                {
                    throw;
                }
            });
        }
    }
    public Lazy<SqlConnection> Connection { get; set; } = null!;
    public void Dispose()
    {
        // Reading Value when no connection was created would open one, so IsValueCreated is
        // checked first.
        if (Connection.IsValueCreated && Connection.Value.State != System.Data.ConnectionState.Closed)
        {
            Connection.Value.Close();
            Connection.Value.Dispose();
        }
    }

    public string AppName;
    
    /// <summary>
    /// Returns a new, unopened connection tagged with AppName. The caller owns it and must dispose
    /// it.
    /// </summary>
    public SqlConnection GetDbConnection()
    {
        return new SqlConnection(ConnectionString+";Application Name="+AppName);
    }
    
    public DatabaseContext SetAppName(string appName)
    {
        AppName = appName;
        return this;
    }
}
