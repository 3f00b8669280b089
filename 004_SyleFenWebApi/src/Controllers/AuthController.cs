/*
 * Handles device activation and login, plus the lookups a client needs before it holds a token. No
 * action here carries [Authorize]. Where there is a check, it is done by AuthService.Verify on the
 * code, activation token and device code sent by the client. Institute data is read from
 * AppSetting, and Db is blanked on each returned copy.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;
using SyleFen.Application.Interfaces;
using SyleFen.WebApi.Model.Auth;

namespace SyleFen.WebApi.Controllers;

[Route("/v1/auth")]
public class AuthController(ILogger<AuthController> logger, IAppContext context) : BaseApiController<AuthController>(context, logger)
{
    [Route("activation")]
    [HttpPost]
    public async Task<IActionResult> Post_Activation([FromBody] ActivationRequestModel model)
    {
        // A null response means activation failed and becomes a 401. The device-info argument is
        // passed here as an empty string.
        var activationResponse = await CTX.AuthService.Activation(model.Code, model.DeviceCode, "");
        if (activationResponse != null)
        {
            return Ok(new ActivationResponseModel()
            {
                ActivationToken = activationResponse.ActivationToken,
                ExpirationDate = activationResponse.ExpirationDate,
                Ip = activationResponse.Ip
            });
        }
        return Unauthorized();
    }
    [Route("")]
    [HttpPost]
    public async Task<IActionResult> Post_Login([FromBody] LoginRequestModel model)
    {
        // Login is attempted only after Verify succeeds. A failed check and a null login result
        // both fall through to the single 401 below.
        var verify = await CTX.AuthService.Verify(model.ApplicationType, model.Code, model.ActivationToken, model.DeviceCode, "");
        if (verify)
        {
            var login=await CTX.AuthService.Login(model.ApplicationType,model.UserId, model.Password,model.InstituteKey);
            if (login!=null)
            {
                return Ok(new LoginResponseModel()
                {
                    Name = login.Name,
                    Roles=login.Roles,
                    Token = login.Token,
                    SecureLevel = login.SecureLevel
                });
            }
        }

        return Unauthorized();
    }

    [Route("users")]
    [HttpGet]
    public async Task<IActionResult> Get_Users([FromQuery] UsersRequestModel model)
    {
        // An unknown or missing InstituteKey yields null, so an empty string is passed as the
        // database argument instead of throwing.
        var institute = CTX.AppSetting.Institutes.FirstOrDefault(f => f.Key == model.InstituteKey);
       var users= await CTX.Uow.User.Value.STP_API_SelectUsers(model.ApplicationType,institute?.Db??"");
        return Ok(users);
    }

    [Route("institutes")]
    [HttpGet]
    public async Task<IActionResult> Get_Institutes([FromQuery] InstitutesModel model)
    {
        return Ok(CTX.AppSetting.Institutes.Select(s =>
        {
            var i = (Institute)s.Clone();
            i.Db = "";
            return i;
        }));
    }
    
    [Route("institutes")]
    [HttpPost]
    public async Task<IActionResult> Get_Institutes(InstitutesV2Model model)
    {
        var verify = await CTX.AuthService.Verify(model.ApplicationType, model.Code, model.ActivationToken, model.DeviceCode,model.DeviceInfo);
        if (verify)
        {
            // Returns the same projection as the GET overload, but only after Verify passes with
            // the caller's DeviceInfo; otherwise it returns 401.
            return Ok(CTX.AppSetting.Institutes.Select(s =>
            {
                var i = (Institute)s.Clone();
                i.Db = "";
                return i;
            }));
        }
        return Unauthorized();
    }
}
