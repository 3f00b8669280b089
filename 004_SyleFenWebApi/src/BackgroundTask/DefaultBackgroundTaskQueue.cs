using System.Runtime.CompilerServices;
using System.Threading.Channels;
using SyleFen.Application.Interfaces;
using SyleFen.DataLayer.Models;

namespace SyleFen.WebApi.BackgroundTask;

/// <summary>
/// A bounded queue of work items; each item runs later in a scope of its own, with a fresh
/// IAppContext.
/// </summary>
public class DefaultBackgroundTaskQueue : IBackgroundTaskQueue
{
    private readonly Channel<Func<CancellationToken, IServiceScopeFactory, ValueTask>> _queue;

    public DefaultBackgroundTaskQueue(int capacity)
    {
        _queue = Channel.CreateBounded<Func<CancellationToken, IServiceScopeFactory, ValueTask>>(
            new BoundedChannelOptions(capacity) { FullMode = BoundedChannelFullMode.Wait });
    }

    public ValueTask QueueBackgroundWorkItemAsync(Func<CancellationToken, IAppContext, ValueTask> workItem)
    {
        return QueueBackgroundWorkItemAsync((token, context, _) => workItem(token, context), (object?)null);
    }

    /// <summary>
    /// A model that is, or holds, a credential makes the item run as that caller, on its
    /// institute's database.
    /// </summary>
    public ValueTask QueueBackgroundWorkItemAsync<T>(Func<CancellationToken, IAppContext, T, ValueTask> workItem, T model)
    {
        var tuple = model as ITuple;
        var credential = model as CredentialModel
                         ?? Enumerable.Range(0, tuple?.Length ?? 0).Select(i => tuple![i])
                             .OfType<CredentialModel>().FirstOrDefault();
        return _queue.Writer.WriteAsync(async (token, scopeFactory) =>
        {
            using var scope = scopeFactory.CreateScope();
            using var context = scope.ServiceProvider.GetRequiredService<IAppContext>();
            if (credential != null)
            {
                RunAs(context, credential);
            }
            await workItem(token, context, model);
        });
    }

    /// <summary>
    /// Makes a context outside a request act as the credential's caller, on its institute's
    /// database; false for an unknown institute.
    /// </summary>
    public static bool RunAs(IAppContext context, CredentialModel credential)
    {
        context.SessionUser.Credential = credential;
        context.SessionUser.IsAuthenticated = true;
        var institute = context.AppSetting.Institutes.FirstOrDefault(w => w.Key == credential.InstituteKey);
        if (institute != null)
        {
            context.Uow.ChangeConnectionString(institute.Db);
        }
        return institute != null;
    }

    public ValueTask<Func<CancellationToken, IServiceScopeFactory, ValueTask>> DequeueAsync(CancellationToken cancellationToken)
    {
        return _queue.Reader.ReadAsync(cancellationToken);
    }
}
