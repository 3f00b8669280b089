using Microsoft.AspNetCore.Diagnostics;
using SyleFen.Application.Interfaces;

namespace SyleFen.WebApi.Extension;

/// <summary>
/// Stores an unhandled exception through the app logger and answers 500 with problem details.
/// </summary>
public class AppExceptionHandler(ILogger<AppExceptionHandler> logger) : IExceptionHandler
{
    public async ValueTask<bool> TryHandleAsync(HttpContext httpContext, Exception exception, CancellationToken cancellationToken)
    {
        try
        {
            httpContext.RequestServices.GetRequiredService<IAppContext>().Logger
                .Log(exception.ToString(), httpContext.Request.Path);
        }
        catch (Exception logException)
        {
            logger.LogError(logException, "The exception could not be stored: {Exception}", exception);
        }
        await Results.Problem(title: exception.Message, statusCode: StatusCodes.Status500InternalServerError)
            .ExecuteAsync(httpContext);
        return true;
    }
}
