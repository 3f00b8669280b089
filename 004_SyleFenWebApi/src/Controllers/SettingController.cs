/*
 * Reads and writes settings under /v1/setting for authorized callers, forwarding the session
 * user's credential to CTX.Uow.Setting.Value.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using SyleFen.Application.Interfaces;
using SyleFen.DataLayer.Models;

namespace SyleFen.WebApi.Controllers;

[ApiController]
[Route("/v1/setting")]
public class SettingController : BaseApiController<SettingController>
{
    public SettingController(ILogger<SettingController> logger, IAppContext context) : base(context, logger)
    {

    }

    [HttpGet]
    [Route("")]
    [Authorize]
    public async Task<IActionResult> Get_Settings()
    {
        // Both further arguments are null, so the read forwards no values beyond the credential.
        var data = await CTX.Uow.Setting.Value.STP_API_GetSettings(CTX.SessionUser.Credential, null, null);
        return Ok(data);
    }

    [Route("")]
    [HttpPost]
    [Authorize]
    public async Task<IActionResult> Post_SetSettings(Setting model)
    {
        // Only KeyName, Value, Title and UserId are forwarded, and the response is 204 once the
        // call completes.
        await CTX.Uow.Setting.Value.STP_API_SetSettings(CTX.SessionUser.Credential, model.KeyName, model.Value, model.Title,
            model.UserId);
        return NoContent();
    }
}
