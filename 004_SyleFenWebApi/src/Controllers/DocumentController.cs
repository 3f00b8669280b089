/*
 * Offers two authorized endpoints under /v1/document. One inserts a document through
 * DocumentService. The other lists financial institutions from the unit of work using the session
 * user's credential. Both return their results unchanged as a 200 response.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;
using SyleFen.Application.Interfaces;
using SyleFen.Application.Models;

namespace SyleFen.WebApi.Controllers;

[Route("/v1/document")]
public class DocumentController : BaseApiController<DocumentController>
{
    public DocumentController(ILogger<DocumentController> logger, IAppContext context) : base(context, logger)
    {
    }

    [HttpPost]
    [Route("insert")]
    [Authorize]
    public async Task<IActionResult> Post_Insert(InsertDocumentModel model)
    {
        try
        {
            // Any exception from Insert is rethrown as is, so it reaches the framework's error
            // handling instead of becoming a response here.
            var insertDocument = await CTX.DocumentService.Insert(model);
            return Ok(insertDocument);
        }
        catch (Exception)
        {
            throw;
        }
    }

    [HttpGet]
    [Route("financial-institutions")]
    [Authorize]
    public async Task<IActionResult> Get_FinancialInstitutions()
    {
        var res = await CTX.Uow.Document.Value.STP_API_SelectFinancialInstitutions(CTX.SessionUser.Credential);
        return Ok(res);
    }
}
