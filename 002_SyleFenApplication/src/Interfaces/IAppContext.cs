using AutoMapper;
using SyleFen.Application.Services;
using SyleFen.DataLayer.Context;

namespace SyleFen.Application.Interfaces;

/// <summary>
/// What a request, or a queued work item, shares: one unit of work, the caller and the services.
/// </summary>
public interface IAppContext : IDisposable
{
    IUnitOfWork Uow { get; }
    AppSetting AppSetting { get; }
    IBackgroundTaskQueue TaskQueue { get; }
    IMapper Mapper { get; }
    ISessionUser SessionUser { get; }
    IDocumentService DocumentService { get; }
    IInvoiceService InvoiceService { get; }
    IPersonService PersonService { get; }
    IAuthService AuthService { get; }
    IAppLogger Logger { get; }
}
