/*
 * Receives XML change notifications under /v1/sb_handler and turns each one into a background work
 * item instead of doing the work inline. Each action enqueues a SpProducer method on CTX.TaskQueue
 * together with the session user's credential and the bound model. It then returns an empty 200 as
 * soon as the enqueue completes.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using SyleFen.Application.Interfaces;
using SyleFen.WebApi.Extension;
using SyleFen.WebApi.Model.SbModels;
using System.Xml.Serialization;

namespace SyleFen.WebApi.Controllers;

[ApiController]
[Route("/v1/sb_handler")]
public class SbHandlersController : BaseApiController<SbHandlersController>
{
    public SbHandlersController(ILogger<SbHandlersController> logger, IAppContext context) : base(context, logger)
    {
    }

    /// <summary>
    /// [Consumes] makes any non-XML Content-Type fail with 415 before model binding, and this holds
    /// for every action in this controller.
    /// </summary>
    [HttpPost]
    [Route("UpdateQuantity")]
    [Authorize]
    [Consumes("application/xml")] // Expects XML content
    public async Task<IActionResult> Post_UpdateQuantity(SbUpdateQuantityModel model)
    {
        // The method group is queued with a (credential, model) tuple as its state, and nothing in
        // this action waits for the hook itself to finish.
        await CTX.TaskQueue.QueueBackgroundWorkItemAsync(SpProducer.SendUpdateQuantityHook, 
            (CTX.SessionUser.Credential, model));
        return Ok();
    }

    [HttpPost]
    [Route("UpdatePerson")]
    [Authorize]
    [Consumes("application/xml")] // Expects XML content
    public async Task<IActionResult> Post_UpdatePerson(SbUpdatePersonModel model)
    {
        await CTX.TaskQueue.QueueBackgroundWorkItemAsync(SpProducer.SendUpdatePersonHook, 
            (CTX.SessionUser.Credential, model));
        return Ok();
    }

    [HttpPost]
    [Route("DeletePerson")]
    [Authorize]
    [Consumes("application/xml")] // Expects XML content
    public async Task<IActionResult> Post_DeletePerson(SbDeletePersonModel model)
    {
        await CTX.TaskQueue.QueueBackgroundWorkItemAsync(SpProducer.SendDeletePersonHook, 
            (CTX.SessionUser.Credential, model));
        return Ok();
    }

    [HttpPost]
    [Route("UpdateProduct")]
    [Authorize]
    [Consumes("application/xml")] // Expects XML content
    public async Task<IActionResult> Post_UpdateProduct(SbUpdateProductModel model)
    {
        await CTX.TaskQueue.QueueBackgroundWorkItemAsync(SpProducer.SendUpdateProductHook, 
            (CTX.SessionUser.Credential, model));
        return Ok();
    }

    [HttpPost]
    [Route("DeleteProduct")]
    [Authorize]
    [Consumes("application/xml")] // Expects XML content
    public async Task<IActionResult> Post_DeleteProduct(SbDeleteProductModel model)
    {
        // Unlike the other actions, delete goes through SendGenericHook with a three-part tuple.
        // The string DeleteProduct_Hook_List sits between the credential and the model, so the
        // generic handler receives it as an extra argument.
        await CTX.TaskQueue.QueueBackgroundWorkItemAsync(SpProducer.SendGenericHook<SbDeleteProductModel>, 
            (CTX.SessionUser.Credential, "DeleteProduct_Hook_List", model));
        return Ok();
    }
}
