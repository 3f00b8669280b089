/*
 * Serves endpoints under /v1/person that read persons, contacts, groups, zones, ways, contact
 * details, sales price names and visitors, plus one endpoint that inserts a person. Most actions
 * pass the session user's credential to a stored-procedure wrapper on the context's unit of work.
 * Insert goes through the person service instead. Every action returns its result unchanged in a
 * 200 response, so which rows a user sees is decided below this controller.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;
using SyleFen.Application.Interfaces;
using SyleFen.Application.Models;

namespace SyleFen.WebApi.Controllers;

/// <summary>
/// [Authorize] on the class covers every action. There is no [ApiController] here, so complex
/// parameters bind from form or query values rather than a JSON body, and invalid models are not
/// turned into an automatic 400.
/// </summary>
[Authorize]
[Route("/v1/person")]
public class PersonController : BaseApiController<PersonController>
{
    public PersonController(ILogger<PersonController> logger, IAppContext context) : base(context, logger)
    {
    }

    [Route("")]
    [HttpGet]
    public async Task<IActionResult> Get_List(int minPersonId, int pageCount)
    {
        try
        {
            var persons = await CTX.Uow.Person.Value.STP_API_SelectPersons(CTX.SessionUser.Credential, minPersonId,
                pageCount);
            return Ok(persons);
        }
        catch (Exception)
        {
            throw;
        }
    }

    [Route("search")]
    [HttpGet]
    public async Task<IActionResult> Get_Search([FromQuery] string term)
    {
        var persons = await CTX.Uow.Person.Value.STP_API_SearchPersons(CTX.SessionUser.Credential, term);
        return Ok(persons);
    }

    [Route("contacts")]
    [HttpGet]
    public async Task<IActionResult> Get_Contacts()
    {
        var res = await CTX.Uow.Person.Value.STP_API_SelectContacts(CTX.SessionUser.Credential);
        return Ok(res);
    }

    [Route("groups")]
    [HttpGet]
    public async Task<IActionResult> Get_Groups()
    {
        var groups = await CTX.Uow.Person.Value.STP_API_SelectPersonGroups(CTX.SessionUser.Credential);
        return Ok(groups);
    }

    [Route("zones")]
    [HttpGet]
    public async Task<IActionResult> Get_Zones()
    {
        // Zones, ways and sales price names come from the Extra repository rather than Person,
        // even though they share this route prefix.
        var res = await CTX.Uow.Extra.Value.STP_API_SelectZones(CTX.SessionUser.Credential);
        return Ok(res);
    }

    [Route("ways")]
    [HttpGet]
    public async Task<IActionResult> Get_Ways()
    {
        var res = await CTX.Uow.Extra.Value.STP_API_SelectWays(CTX.SessionUser.Credential);
        return Ok(res);
    }

    [Route("contact-details")]
    [HttpGet]
    public async Task<IActionResult> Get_ContactDetails()
    {
        var res = await CTX.Uow.Person.Value.STP_API_SelectContactDetails(CTX.SessionUser.Credential);
        return Ok(res);
    }

    [Route("sales-price-names")]
    [HttpGet]
    public async Task<IActionResult> Get_SalesPriceNames()
    {
        var res = await CTX.Uow.Extra.Value.STP_API_SelectSalesPriceNames(CTX.SessionUser.Credential);
        return Ok(res);
    }

    [Route("insert")]
    [HttpPost]
    public async Task<IActionResult> Post_Insert(InsertPersonModel model)
    {
        // Unlike the read actions, insert goes through the service layer, which takes only the
        // model; no credential is passed here.
        var response = await CTX.PersonService.Insert(model);
        return Ok(response);
    }

    [Route("visitors")]
    [HttpGet]
    public async Task<IActionResult> Get_Visitors()
    {
        // Visitors are read from the User repository, not the Person one.
        var visitors = await CTX.Uow.User.Value.STP_API_SelectVisitor(CTX.SessionUser.Credential);
        return Ok(visitors);
    }
}
