using SyleFen.Application.Interfaces;
using SyleFen.Application.Services;
using SyleFen.DataLayer.Models;

namespace SyleFen.WebApi.BackgroundTask;

/// <summary>
/// Runs one shop sync on a period (TimedServicePeriodSeconds), while the shop is connected and its
/// flag stored by /v1/wp/config is on, as the stored background user of the stored institute.
/// </summary>
public abstract class TimedWordpressHostedService(IServiceScopeFactory scopeFactory, IConfiguration configuration,
    ILogger logger) : BackgroundService
{
    protected abstract string FlagKey { get; }

    protected abstract ValueTask Run(CancellationToken token, IAppContext context, CredentialModel credential);

    protected override async Task ExecuteAsync(CancellationToken stoppingToken)
    {
        if (!int.TryParse(configuration["TimedServicePeriodSeconds"], out var seconds))
            seconds = 300;
        using var timer = new PeriodicTimer(TimeSpan.FromSeconds(seconds));
        while (await timer.WaitForNextTickAsync(stoppingToken))
        {
            try
            {
                await RunOnce(stoppingToken);
            }
            catch (Exception ex)
            {
                logger.LogError(ex, "{FlagKey} failed", FlagKey);
            }
        }
    }

    private async Task RunOnce(CancellationToken token)
    {
        if (!WordpressService.WpIsConnected)
            return;
        using var scope = scopeFactory.CreateScope();
        using var context = scope.ServiceProvider.GetRequiredService<IAppContext>();
        var credential = WordpressService.BackgroundCredential;
        if (DefaultBackgroundTaskQueue.RunAs(context, credential)
            && (await context.Uow.Setting.Value.STP_API_GetSetting(credential, FlagKey))?.Value == bool.TrueString)
            await Run(token, context, credential);
    }
}

public class TimedOrderSenderHostedService(IServiceScopeFactory scopeFactory, IConfiguration configuration,
    ILogger<TimedOrderSenderHostedService> logger) : TimedWordpressHostedService(scopeFactory, configuration, logger)
{
    protected override string FlagKey => "ImportSendOrdersBackground";

    protected override ValueTask Run(CancellationToken token, IAppContext context, CredentialModel credential) =>
        WordpressService.SendOrders(token, context, credential);
}

public class TimedProductQuantityHostedService(IServiceScopeFactory scopeFactory, IConfiguration configuration,
    ILogger<TimedProductQuantityHostedService> logger) : TimedWordpressHostedService(scopeFactory, configuration, logger)
{
    protected override string FlagKey => "ImportVariationBackground";

    protected override ValueTask Run(CancellationToken token, IAppContext context, CredentialModel credential) =>
        WordpressService.ImportVariation(token, context, credential);
}

public class TimedProductPriceHostedService(IServiceScopeFactory scopeFactory, IConfiguration configuration,
    ILogger<TimedProductPriceHostedService> logger) : TimedWordpressHostedService(scopeFactory, configuration, logger)
{
    protected override string FlagKey => "ImportProductPriceBackground";

    protected override ValueTask Run(CancellationToken token, IAppContext context, CredentialModel credential) =>
        WordpressService.ImportProduct_Price(token, context, credential);
}
