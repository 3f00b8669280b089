/*
 * Exposes authorized endpoints under /v1/invoice. Callers can insert an invoice, attach a document
 * id to an invoice and list expense types, and each action hands its work to a service or data
 * call on the shared context.
 */
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using SyleFen.Application.Interfaces;
using SyleFen.Application.Models;
using SyleFen.WebApi.Extension;
using SyleFen.WebApi.Model.SbModels;

namespace SyleFen.WebApi.Controllers;

[ApiController]
[Route("/v1/invoice")]
public class InvoiceController : BaseApiController<InvoiceController>
{
    public InvoiceController(ILogger<InvoiceController> logger, IAppContext context) : base(context, logger)
    {
    }

    [HttpPost]
    [Route("insert")]
    [Authorize]
    public async Task<IActionResult> Post_Insert(InsertInvoiceModel model)
    {
        try
        {
            // The service result goes back unchanged in a 200 response, and any exception reaches
            // the framework as thrown.
            var insertInvoice = await CTX.InvoiceService.Insert(model);
            return Ok(insertInvoice);
        }
        catch (Exception)
        {
            throw;
        }
    }

    [HttpPost]
    [Route("update-document-id")]
    [Authorize]
    public async Task<IActionResult> Post_UpdateDocumentId(UpdateDocumentId model)
    {
        // Returns 204 with no body, whatever the service call yields.
        await CTX.InvoiceService.UpdateDocumentItemId(model.InvoiceId, model.DocumentId);
        return NoContent();
    }

    [HttpGet]
    [Route("expenses-types")]
    [Authorize]
    public async Task<IActionResult> Get_ExpensesType()
    {
        // The caller's expense types are chosen by the session credential, not by any request
        // value.
        var result = await CTX.Uow.Invoice.Value.Stp_api_SelectInvoiceExpensesType(CTX.SessionUser.Credential);
        return Ok(result);
    }
}
