/*
 * Groups miscellaneous authorized endpoints under /v1/public. Location-point inserts, print
 * layouts and institute information go straight to CTX.Uow.Extra.Value with the session user's
 * credential. The sb_handler routes instead accept XML models and only enqueue a SpProducer method
 * with a (credential, model) tuple on CTX.TaskQueue, so their response is an empty 200 no matter
 * what the producer later does. They mirror UpdateQuantity, UpdatePerson, UpdateProduct and
 * DeleteProduct in SbHandlersController under a different prefix, but DeleteProduct here uses
 * SendDeleteProductHook rather than the generic hook.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using SyleFen.Application.Interfaces;
using SyleFen.Application.Models;
using SyleFen.WebApi.Extension;
using SyleFen.WebApi.Model.SbModels;
using System.IO.Compression;
using System.Xml.Serialization;

namespace SyleFen.WebApi.Controllers
{
    [ApiController]
    [Route("/v1/public")]
    public class PublicController : BaseApiController<PublicController>
    {
        public PublicController(ILogger<PublicController> logger, IAppContext context) : base(context, logger)
        {

        }


        [HttpPost]
        [Route("insert-location-point")]
        [Authorize]
        public async Task<IActionResult> post_InsertLocationPoint(InsertLocationPointModel model)
        {
            await CTX.Uow.Extra.Value.STP_API_InsertLocationPoint(CTX.SessionUser.Credential, model.Points);
            // The console line is written only after the insert has completed, and it reports the
            // Lat and Lang of the first submitted point.
            Console.WriteLine("Location Lat:" + model.Points[0].Lat.ToString() + "  Long:" + model.Points[0].Lang.ToString());
            return Ok();
        }

        [HttpGet]
        [Route("print-layout")]
        [Authorize]
        public async Task<IActionResult> Get_PrintLayouts()
        {
            var data = await CTX.Uow.Extra.Value.STP_API_SelectPrintLayouts(CTX.SessionUser.Credential);
            return Ok(data);
        }

        [HttpGet]
        [Route("institute-info")]
        [Authorize]
        public async Task<IActionResult> Get_InstituteInfo()
        {
            var data = await CTX.Uow.Extra.Value.STP_API_selectProgramInformation(CTX.SessionUser.Credential);
            return Ok(data);
        }

        /// <summary>
        /// [Consumes] limits this action to application/xml bodies, so any other Content-Type is
        /// rejected with 415 Unsupported Media Type before the action runs.
        /// </summary>
        [HttpPost]
        [Route("sb_handler/UpdateQuantity")]
        [Authorize]
        [Consumes("application/xml")] // Expects XML content
        public async Task<IActionResult> post_sw_handler(SbUpdateQuantityModel model)
        {
            // The SpProducer method is passed as a delegate, not called. The action awaits only
            // QueueBackgroundWorkItemAsync, so 200 OK means the item was queued, not that the hook
            // ran.
            await CTX.TaskQueue.QueueBackgroundWorkItemAsync(SpProducer.SendUpdateQuantityHook, 
                (CTX.SessionUser.Credential, model));
            return Ok();
        }

        [HttpPost]
        [Route("sb_handler/UpdatePerson")]
        [Authorize]
        [Consumes("application/xml")] // Expects XML content
        public async Task<IActionResult> post_sw_handler_Person(SbUpdatePersonModel model)
        {
            await CTX.TaskQueue.QueueBackgroundWorkItemAsync(SpProducer.SendUpdatePersonHook, 
                (CTX.SessionUser.Credential, model));
            return Ok();
        }

        [HttpPost]
        [Route("sb_handler/UpdateProduct")]
        [Authorize]
        [Consumes("application/xml")] // Expects XML content
        public async Task<IActionResult> post_sw_handler_UpdateProduct(SbUpdateProductModel model)
        {
            await CTX.TaskQueue.QueueBackgroundWorkItemAsync(SpProducer.SendUpdateProductHook, 
                (CTX.SessionUser.Credential, model));
            return Ok();
        }

        [HttpPost]
        [Route("sb_handler/DeleteProduct")]
        [Authorize]
        [Consumes("application/xml")] // Expects XML content
        public async Task<IActionResult> post_sw_handler_DeleteProduct(SbDeleteProductModel model)
        {
            await CTX.TaskQueue.QueueBackgroundWorkItemAsync(SpProducer.SendDeleteProductHook, 
                (CTX.SessionUser.Credential, model));
            return Ok();
        }
    }
}
