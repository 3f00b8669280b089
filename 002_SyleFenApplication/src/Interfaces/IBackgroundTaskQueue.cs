/*
 * Queues asynchronous work items and hands them back one per DequeueAsync call. Callers enqueue
 * functions that take IAppContext, but dequeued items take IServiceScopeFactory instead.
 */
using Microsoft.Extensions.DependencyInjection;
using System.Threading.Channels;

namespace SyleFen.Application.Interfaces
{
    public interface IBackgroundTaskQueue
    {
        ValueTask QueueBackgroundWorkItemAsync(Func<CancellationToken, IAppContext, ValueTask> workItem);

        ValueTask QueueBackgroundWorkItemAsync<T>(Func<CancellationToken, IAppContext, T, ValueTask> workItem, T model);

        ValueTask<Func<CancellationToken, IServiceScopeFactory, ValueTask>> DequeueAsync(CancellationToken cancellationToken);
    }
}
