/*
 * Provides unauthenticated endpoints under /v1 that let a client check that the service responds
 * and read its fixed version details.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;
using SyleFen.Application.Interfaces;
using SyleFen.WebApi.Model;

namespace SyleFen.WebApi.Controllers;

[Route("/v1")]
public class HomeController(ILogger<HomeController> logger, IAppContext context)
    : BaseApiController<HomeController>(context, logger)
{
    [Route("")]
    [HttpGet]
    public async Task<IActionResult> Get_Home()
    {
        // The date is taken from the server's local clock and formatted as yyyy/MM/dd.
        return Ok("solrirex : " + DateTime.Now.ToString("yyyy/MM/dd"));
    }

    [HttpGet]
    [Route("version")]
    public IActionResult Get_Version()
    {
        
        // Every field is a constant. DatabaseVersion is empty, and AdditionalData is an empty
        // dictionary rather than null.
        return Ok(new VersionModel()
        {
            Version = "1.30.0",
            Key = "SolrirexWebApi",
            Name = "وب سرویس حسابداری پارسیان",
            DatabaseVersion = "",
            AdditionalData = new Dictionary<string, string>()
        });
    }

   
}
