/*
 * Serves the project list at GET /v1/project to authorized callers: it passes the session user's
 * credential to CTX.Uow.Project.Value and returns the result unchanged as 200 OK, while the
 * constructor only forwards the logger and context to the base class.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using SyleFen.Application.Interfaces;
using SyleFen.WebApi.Model;
using System.Security.Cryptography;
using SyleFen.WebApi.Extension;

namespace SyleFen.WebApi.Controllers;

[ApiController]
[Route("/v1/project")]
public class ProjectController : BaseApiController<ProjectController>
{
    public ProjectController(ILogger<ProjectController> logger, IAppContext context) : base(context, logger)
    {

    }
    [HttpGet]
    [Route("")]
    [Authorize]
    public async Task<IActionResult> Get_Projects()
    {
        var data = await CTX.Uow.Project.Value.STP_API_SelectProjects(CTX.SessionUser.Credential);
        return Ok(data);
    }
}
