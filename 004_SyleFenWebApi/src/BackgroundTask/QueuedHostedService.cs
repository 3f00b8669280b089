using SyleFen.Application.Interfaces;

namespace SyleFen.WebApi.BackgroundTask;

/// <summary>
/// Runs the queued work items one after another; a failing item is logged and the next one runs.
/// </summary>
public class QueuedHostedService(IBackgroundTaskQueue taskQueue, IServiceScopeFactory scopeFactory,
    ILogger<QueuedHostedService> logger) : BackgroundService
{
    protected override async Task ExecuteAsync(CancellationToken stoppingToken)
    {
        while (!stoppingToken.IsCancellationRequested)
        {
            Func<CancellationToken, IServiceScopeFactory, ValueTask> workItem;
            try
            {
                workItem = await taskQueue.DequeueAsync(stoppingToken);
            }
            catch (OperationCanceledException)
            {
                break;
            }
            try
            {
                await workItem(stoppingToken, scopeFactory);
            }
            catch (Exception ex)
            {
                logger.LogError(ex, "Background work item failed");
            }
        }
    }
}
