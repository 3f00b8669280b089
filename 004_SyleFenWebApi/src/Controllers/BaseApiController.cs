/*
 * Holds the app context and logger for derived controllers, whose actions reach services, settings
 * and the session user through CTX.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;
using SyleFen.Application.Interfaces;

namespace SyleFen.WebApi.Controllers;

[ApiController]
public class BaseApiController<C>:ControllerBase
{
    private readonly ILogger<C> _logger;
    public IAppContext CTX { get; }

    public BaseApiController(IAppContext context, ILogger<C> logger)
    {
        CTX = context;
        _logger = logger;
    }
}
