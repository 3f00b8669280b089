using System;
using Microsoft.Extensions.Logging;
using Microsoft.Data.SqlClient;
using SyleFen.DataLayer.Repositories;

namespace SyleFen.DataLayer.Context;
public interface IDatabaseContext
{
    string Guid { get; set; }
    string ConnectionString { get; set; }
    Lazy<SqlConnection> Connection { get; set; }
}
/// <summary>
/// Gives one context and one optional transaction to all repositories. Repositories are built only
/// when first used.
/// </summary>
public class UnitOfWork : IUnitOfWork, IDisposable
{
    private readonly DatabaseContext _context;
    private readonly ILogger _logger;
    private SqlTransaction? _transaction;

    public Lazy<IAccountRepository> Account { get; private set; }
    public Lazy<IDocumentRepository> Document { get; private set; }
    public Lazy<IExtraRepository> Extra { get; private set; }
    public Lazy<IInvoiceRepository> Invoice { get; private set; }
    public Lazy<IPersonRepository> Person { get; private set; }
    public Lazy<IProductRepository> Product { get; private set; }
    public Lazy<IProjectRepository> Project { get; private set; }
    public Lazy<IReportRepository> Report { get; private set; }
    public Lazy<IUserRepository> User { get; private set; }
    public Lazy<ISettingRepository> Setting { get; private set; }

    public UnitOfWork(DatabaseContext context, ILoggerFactory loggerFactory)
    {
        _context = context;
        _logger = loggerFactory.CreateLogger("logs");
        Account = new Lazy<IAccountRepository>(() => new AccountRepository(context, _logger));
        Document = new Lazy<IDocumentRepository>(() => new DocumentRepository(context, _logger));
        Extra = new Lazy<IExtraRepository>(() => new ExtraRepository(context, _logger));
        Invoice = new Lazy<IInvoiceRepository>(() => new InvoiceRepository(context, _logger));
        Person = new Lazy<IPersonRepository>(() => new PersonRepository(context, _logger));
        Product = new Lazy<IProductRepository>(() => new ProductRepository(context, _logger));
        Project = new Lazy<IProjectRepository>(() => new ProjectRepository(context, _logger));
        Report = new Lazy<IReportRepository>(() => new ReportRepository(context, _logger));
        User = new Lazy<IUserRepository>(() => new UserRepository(context, _logger));
        Setting = new Lazy<ISettingRepository>(() => new SettingRepository(context, _logger));
    }
    /// <summary>
    /// Calling this again returns the same open transaction instead of starting a nested one. The
    /// first call opens the connection.
    /// </summary>
    public SqlTransaction BeginTransaction()
    {
        if (_transaction is null)
        {
            _transaction = _context.Connection.Value.BeginTransaction();
        }
        return _transaction;
    }

    /// <summary>
    /// Throws if no transaction was begun. Clearing the field after commit lets a later call start
    /// a new transaction.
    /// </summary>
    public void CommitTransaction()
    {
        if (_transaction is null)
        {
            throw new Exception("Transaction Not Began");
        }
        _transaction.Commit();
        _transaction = null;
    }

    /// <summary>
    /// Throws if no transaction was begun. Clearing the field after rollback lets a later call
    /// start a new transaction.
    /// </summary>
    public void RollbackTransaction()
    {
        if (_transaction is null)
        {
            throw new Exception("Transaction Not Began");
        }
        _transaction.Rollback();
        _transaction = null;
    }

    public bool ExistTransaction()
    {
        return _transaction is not null;
    }

    /// <summary>
    /// Only closes the connection, and does not open one just to close it. A pending transaction is
    /// not committed.
    /// </summary>
    public void Dispose()
    {
        if (_context.Connection.IsValueCreated && _context.Connection.Value.State == System.Data.ConnectionState.Open)
        {
            _context.Connection.Value.Close();
        }
    }

    /// <summary>
    /// Later repository calls use a new connection, but an open transaction stays bound to the old
    /// one.
    /// </summary>
    public void ChangeConnectionString(string connectionString)
    {
        _context.ConnectionString = connectionString;
    }
}
public interface IUnitOfWork
{
    Lazy<IAccountRepository> Account { get; }
    Lazy<IDocumentRepository> Document { get; }
    Lazy<IExtraRepository> Extra { get; }
    Lazy<IInvoiceRepository> Invoice { get; }
    Lazy<IPersonRepository> Person { get; }
    Lazy<IProductRepository> Product { get; }
    Lazy<IProjectRepository> Project { get; }
    Lazy<IReportRepository> Report { get; }
    Lazy<IUserRepository> User { get; }
    Lazy<ISettingRepository> Setting { get; }
    SqlTransaction BeginTransaction();
    void CommitTransaction();
    void RollbackTransaction();
    bool ExistTransaction();
    void ChangeConnectionString(string connectionString);
}
