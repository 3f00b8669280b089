/*
 * Exposes three read-only GET endpoints under /v1/account, all requiring authorization. Each calls
 * a single query method on the unit of work in CTX with the current session user's credential and
 * returns the result unchanged as a 200 response.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;
using SyleFen.Application.Interfaces;

namespace SyleFen.WebApi.Controllers;

[Route("/v1/account")]
public class AccountController : BaseApiController<AccountController>
{
    public AccountController(ILogger<AccountController> logger, IAppContext context) : base(context, logger)
    {
    }
    
    [Authorize]
    [Route("")]
    [HttpGet]
    public async Task<IActionResult> Get_List()
    {
        // Route "" maps to /v1/account itself. The list comes from the L1 query, while the types
        // endpoint below uses the L0 query.
        var accounts = await CTX.Uow.Account.Value.STP_API_SelectAccountsL1(CTX.SessionUser.Credential);
         return Ok(accounts);
    }

    [Authorize]
    [Route("types")]
    [HttpGet]
    public async Task<IActionResult> Get_Types()
    {
        var accounts = await CTX.Uow.Account.Value.STP_API_SelectAccountsL0(CTX.SessionUser.Credential);
        return Ok(accounts);
    }

    [Authorize]
    [Route("invoice-account-type")]
    [HttpGet]
    public async Task<IActionResult> Get_InvoiceAccountTypes()
    {
        var accounts = await CTX.Uow.Invoice.Value.STP_API_SelectInvoiceTypes(CTX.SessionUser.Credential);
        return Ok(accounts);
    }
}
