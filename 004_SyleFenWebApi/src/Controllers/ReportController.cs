/*
 * Serves report metadata and report data to authorized callers under /v1/report, keyed by a string
 * reportKey. The metadata actions pass the credential and key to CTX.Uow.Report.Value and return
 * 200 OK. The data action unpacks a posted ReportRequestModel into paging, sorting, account and
 * filter arguments.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using SyleFen.Application.Interfaces;
using SyleFen.WebApi.Model.Report;

namespace SyleFen.WebApi.Controllers;

[ApiController]
[Route("/v1/report")]
public class ReportController : BaseApiController<ReportController>
{
    public ReportController(ILogger<ReportController> logger, IAppContext context) : base(context, logger)
    {
    }

    [HttpGet]
    [Route("")]
    [Authorize]
    public async Task<IActionResult> Get_ReportInfos()
    {
        var data = await CTX.Uow.Report.Value.STP_API_SelectReports(CTX.SessionUser.Credential);
        return Ok(data);
    }

    [HttpGet]
    [Route("{reportKey}")]
    [Authorize]
    public async Task<IActionResult> Get_ReportInfo(string reportKey)
    {
        var data = await CTX.Uow.Report.Value.STP_API_GetReport(CTX.SessionUser.Credential, reportKey);
        return Ok(data);
    }
    [HttpGet]
    [Route("{reportKey}/fields")]
    [Authorize]
    public async Task<IActionResult> Get_ReportFields(string reportKey)
    {
        var data = await CTX.Uow.Report.Value.STP_API_GetReportFields(CTX.SessionUser.Credential, reportKey);
        return Ok(data);
    }

    /// <summary>
    /// Both templates reach this action, so POST /v1/report/x and POST /v1/report/x/data behave the
    /// same.
    /// </summary>
    [HttpPost]
    [Route("{reportKey}")]
    [Route("{reportKey}/data")]
    [Authorize]
    public async Task<IActionResult> Post_ReportData(ReportRequestModel model)
    {
        try
        {
            // Filters are converted into a list of (Key, Value) tuples, kept in their posted
            // order.
            var data = await CTX.Uow.Report.Value.Report(CTX.SessionUser.Credential,
            model.StoredProcedure,
            model.Page,
            model.RowsPerPage,
            model.Sort,
            model.SortDirection,
            model.AccountId,
            model.Filters.Select(s=>(s.Key, s.Value) ).ToList());

            return Ok(data);
        }
        catch (Exception e)
        {
            // Any exception, including one thrown by Select on a null Filters list, becomes a 500
            // whose body is only the exception message.
            return StatusCode(500, e.Message);
        }
    }
}
