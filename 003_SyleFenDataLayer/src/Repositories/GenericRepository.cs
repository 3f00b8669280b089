using Microsoft.Extensions.Logging;
using SyleFen.DataLayer.Context;

namespace SyleFen.DataLayer.Repositories;

#region IGenericRepository
/// <summary>
/// Marks every repository contract of the unit of work.
/// </summary>
public interface IGenericRepository
{
}

/// <summary>
/// Base for repositories; each one shares the DatabaseContext it was built with, so all calls of a
/// repository use that context's one lazy connection.
/// </summary>
public abstract class GenericRepository : IGenericRepository
{
    public DatabaseContext Context { get; set; }
    public ILogger Logger { get; set; }


    /// <summary>
    /// Neither argument is checked for null; a null context fails on first use of Connection.
    /// </summary>
    protected GenericRepository(DatabaseContext context, ILogger logger)
    {
        Context = context;
        Logger = logger;
    }    
}
#endregion
