/*
 * Connects this accounting API to a WordPress/WooCommerce store over HTTP under /v1/wp. Anonymous
 * login endpoints check the device activation, sign the user in and save the store's connection
 * values and webhook consumer lists as per-user settings, then call WordpressService.Config.
 * Authorized endpoints then queue long imports on CTX.TaskQueue, poll their progress, forward
 * single-item updates, serve product images, check warehouse stock and remove products in batches.
 * Progress and connection state live in static members of WordpressService, so every request and
 * background job sees the same flags. Most store-facing endpoints return 400 until
 * WordpressService.WpIsConnected is true.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.IdentityModel.Tokens;
using Newtonsoft.Json;
using SyleFen.Application.Interfaces;
using SyleFen.Application.Models; 
using SyleFen.Application.Models.Wp;
using SyleFen.Application.Services;
using SyleFen.DataLayer.DbTypes;
using SyleFen.DataLayer.Models;
using SyleFen.Infrastructure.Enumeration; 
using SyleFen.WebApi.Model.SbModels;
using System.Text.RegularExpressions;
using WooCommerceNET.WooCommerce.v3;

namespace SyleFen.WebApi.Controllers
{
    /// <summary>
    /// Every action reads services and the signed-in user's credential through CTX from the base
    /// controller. Settings are always written under a credential, so each user or institute keeps
    /// its own values.
    /// </summary>
    [ApiController]
    [Route("/v1/wp")]
    public class WpController : BaseApiController<WpController>
    {
        /// <summary>
        /// Passes the logger and app context to the base controller, which exposes the context as
        /// CTX.
        /// </summary>
        public WpController(ILogger<WpController> logger, IAppContext context)
            : base(context, logger)
        { }

        /// <summary>
        /// Runs the full first-time handshake: activate the code for the device, verify the issued
        /// activation token, then log in. Any null or false step ends in 401.
        /// </summary>
        [HttpPost]
        [AllowAnonymous]
        [Route("activation-login")]
        public async Task<IActionResult> ActivationLogin([FromBody] ActivationLoginWpModel login)
        {
            // A null result means the code was not activated for this device, so verification is
            // skipped.
            var activationResult = await CTX.AuthService.Activation(login.Code, login.DeviceCode, login.DeviceInfo);
            if (activationResult != null)
            {
                // Verify uses the activation token just returned, so it must run after Activation
                // and with the same code and device values.
                var verifyResult = await CTX.AuthService.Verify(ApplicationType.Wordpress, login.Code, activationResult.ActivationToken, login.DeviceCode, login.DeviceInfo);
                if (verifyResult)
                {
                    // The login result is what the client receives on success; null means the user
                    // id, password or institute key were rejected.
                    var loginResult = await CTX.AuthService.Login(ApplicationType.Wordpress, login.UserId, login.Password, login.InstituteKey);
                    if (loginResult != null)
                    {
                        var credential = new CredentialModel()
                        {
                            ApplicationType = ApplicationType.Wordpress,
                            UserId = login.UserId,
                            UserType = UserType.Person,
                            InstituteKey = login.InstituteKey,
                        };

                        // Saves the id under the key Background_UserId for the signed-in user,
                        // after login has succeeded.
                        await CTX.Uow.Setting.Value.STP_API_SetSettings(credential, "Background_UserId", login.UserId.ToString());

                        return Ok(loginResult);
                    }
                }
            }

            // Reached when any of the three steps fails; the response never says which one.
            return Unauthorized();
        }


        /// <summary>
        /// Login for a client that already holds an activation token. On success it stores the
        /// store's API, database and server values, registers this API's callback URLs as webhook
        /// consumers, saves the handler URL and token, and finally calls WordpressService.Config.
        /// </summary>
        [HttpPost]
        [AllowAnonymous]
        [Route("login")]
        public async Task<IActionResult> Login([FromBody] LoginWpModel login)
        {
            // Unlike ActivationLogin, no Activation call is made; the token in the request must
            // already be valid for this code and device.
            var verifyResult = await CTX.AuthService.Verify(ApplicationType.Wordpress, login.Code, login.ActivationToken, login.DeviceCode, login.DeviceInfo);
            if (verifyResult)
            {
                var loginResult = await CTX.AuthService.Login(ApplicationType.Wordpress, login.UserId, login.Password, login.InstituteKey);
                if (loginResult != null)
                {
                    var credential = new CredentialModel()
                    {
                        ApplicationType = ApplicationType.Wordpress,
                        UserId = login.UserId,
                        UserType = UserType.Person,
                        InstituteKey = login.InstituteKey,
                    };

                    // Each value is saved under the credential built from the request, not
                    // CTX.SessionUser, because this anonymous request has no session user yet.
                    await CTX.Uow.Setting.Value.STP_API_SetSettings(credential, "WordpressApiUser", login.WordpressApiUser);
                    await CTX.Uow.Setting.Value.STP_API_SetSettings(credential, "WordpressApiSecret", login.WordpressApiSecret);
                    await CTX.Uow.Setting.Value.STP_API_SetSettings(credential, "WoocommerceApiConsumerKey", login.WoocommerceApiConsumerKey);
                    await CTX.Uow.Setting.Value.STP_API_SetSettings(credential, "WoocommerceApiConsumerSecret", login.WoocommerceApiConsumerSecret);
                    // A missing institute key is stored as an empty string instead of null.
                    await CTX.Uow.Setting.Value.STP_API_SetSettings(credential, "WoocommerceInstituteKey", login.InstituteKey ?? "");
                    await CTX.Uow.Setting.Value.STP_API_SetSettings(credential, "Background_UserId", login.UserId.ToString());
                    await CTX.Uow.Setting.Value.STP_API_SetSettings(credential, "WordpressApiUrl", login.WordpressApiUrl);
                    await CTX.Uow.Setting.Value.STP_API_SetSettings(credential, "WordpressDatabase_NAME", login.WordpressDatabase_NAME);
                    await CTX.Uow.Setting.Value.STP_API_SetSettings(credential, "WordpressDatabase_USER", login.WordpressDatabase_USER);
                    await CTX.Uow.Setting.Value.STP_API_SetSettings(credential, "WordpressDatabase_PASSWORD", login.WordpressDatabase_PASSWORD);
                    await CTX.Uow.Setting.Value.STP_API_SetSettings(credential, "WordpressDatabase_HOST", login.WordpressDatabase_HOST);
                    await CTX.Uow.Setting.Value.STP_API_SetSettings(credential, "WordpressSERVER_ADDR", login.SERVER_ADDR);
                    await CTX.Uow.Setting.Value.STP_API_SetSettings(credential, "WordpressPublicIp", login.PublicIp);
                    // The new bearer token is stored as well, so the saved settings match the hook
                    // tokens registered below.
                    await CTX.Uow.Setting.Value.STP_API_SetSettings(credential, "WordpressApiToken", loginResult.Token);


                    // Picks the configured institute whose Key matches the request; its
                    // ApiAddressFromDb is the base of every callback URL below.
                    var Institute = CTX.AppSetting.Institutes.Where(s => s.Key == login.InstituteKey).FirstOrDefault();

                    // update products
                    await AddConsumer(credential, "UpdateQuantity_Hook_List", Institute.ApiAddressFromDb + "/v1/wp/update-variation", "Authorization:Bearer " + loginResult.Token);
                    // Sync Users
                    await AddConsumer(credential, "UpdatePerson_Hook_List", Institute.ApiAddressFromDb + "/v1/wp/users/update", "Authorization:Bearer " + loginResult.Token);
                    await AddConsumer(credential, "DeletePerson_Hook_List", Institute.ApiAddressFromDb + "/v1/wp/users/delete", "Authorization:Bearer " + loginResult.Token);
                    // Sync Products
                    await AddConsumer(credential, "UpdateProduct_Hook_List", Institute.ApiAddressFromDb + "/v1/wp/product/update", "Authorization:Bearer " + loginResult.Token);
                    await AddConsumer(credential, "DeleteProduct_Hook_List", Institute.ApiAddressFromDb + "/v1/wp/product/delete", "Authorization:Bearer " + loginResult.Token);


                    // The handler URL and its "Bearer " token go into two separate settings,
                    // unlike the hook lists, which store the header and URL together in one JSON
                    // entry.
                    await CTX.Uow.Setting.Value.STP_API_SetSettings(credential, "Url_sb_handler", Institute.ApiAddressFromDb + "/v1/sb_handler", "");
                    await CTX.Uow.Setting.Value.STP_API_SetSettings(credential, "Token_sb_handler", "Bearer " + loginResult.Token, "");

                    // Runs only after every connection value and hook list above has been stored.
                    WordpressService.Config(CTX);
                    return Ok(loginResult);
                }
            }

            return Unauthorized();
        }


        /// <summary>
        /// Adds or replaces one callback in the JSON list stored under the hook setting key.
        /// Example: stored [A, B] and url A give [B, A with the new token]. A re-login therefore
        /// refreshes the token and never leaves duplicate URLs.
        /// </summary>
        private async Task AddConsumer(SyleFen.DataLayer.Models.CredentialModel credential, string hook, string url, string token)
        {
            var hookListSetting = await CTX.Uow.Setting.Value.STP_API_GetSetting(credential, hook);
            var hookList = new List<SbHookConsumer>();
            // A missing or empty setting leaves the list empty, so the first registration creates
            // it.
            if (hookListSetting != null && !string.IsNullOrEmpty(hookListSetting.Value))
            {
                try
                {
                    // Invalid JSON is swallowed by the empty catch, and a stored "null"
                    // deserializes to null; both cases fall back to the empty list, so an
                    // unreadable stored value is overwritten and not merged.
                    hookList = JsonConvert.DeserializeObject<List<SbHookConsumer>>(hookListSetting.Value) ?? hookList;
                }
                catch { }
            }
            // Matching uses exact, case-sensitive string equality on Url.
            hookList.RemoveAll(w => w.Url == url);
            hookList.Add(new SbHookConsumer() { Url = url, Token = token });
            var hookListJson = JsonConvert.SerializeObject(hookList);
            await CTX.Uow.Setting.Value.STP_API_SetSettings(credential, hook, hookListJson);
        }

        /// <summary>
        /// Health check with no authorization attribute; it always returns the text "Pong".
        /// </summary>
        [HttpGet]
        [Route("Ping")]
        public string Ping()
        {
            return "Pong";
        }

        /// <summary>
        /// Stores each background-import switch from the model as its ToString() text under a fixed
        /// key for the calling user. Every key is written on each call, so a value missing from the
        /// model is saved as its default.
        /// </summary>
        [HttpPost]
        [Route("config")]
        [Authorize]
        public async Task<IActionResult> Config(ConfigWpModel model)
        {
            await CTX.Uow.Setting.Value.STP_API_SetSettings(CTX.SessionUser.Credential, "ImportUsersBackground", model.ImportUsersBackground.ToString());
            await CTX.Uow.Setting.Value.STP_API_SetSettings(CTX.SessionUser.Credential, "ImportColorBackground", model.ImportColorBackground.ToString());
            await CTX.Uow.Setting.Value.STP_API_SetSettings(CTX.SessionUser.Credential, "ImportProductBackground", model.ImportProductBackground.ToString());
            await CTX.Uow.Setting.Value.STP_API_SetSettings(CTX.SessionUser.Credential, "ImportSizeBackground", model.ImportSizeBackground.ToString());
            await CTX.Uow.Setting.Value.STP_API_SetSettings(CTX.SessionUser.Credential, "ImportVariationBackground", model.ImportVariationBackground.ToString());
            await CTX.Uow.Setting.Value.STP_API_SetSettings(CTX.SessionUser.Credential, "ImportProductGroupBackground", model.ImportProductGroupBackground.ToString());
            await CTX.Uow.Setting.Value.STP_API_SetSettings(CTX.SessionUser.Credential, "ImportProductImageBackground", model.ImportProductImageBackground.ToString());
            await CTX.Uow.Setting.Value.STP_API_SetSettings(CTX.SessionUser.Credential, "ImportProductPriceBackground", model.ImportProductPriceBackground.ToString());
            await CTX.Uow.Setting.Value.STP_API_SetSettings(CTX.SessionUser.Credential, "ImportSendOrdersBackground", model.ImportSendOrdersBackground.ToString());
            return Ok();
        }


        /// <summary>
        /// Returns the calling user's warehouses straight from the product store procedure, without
        /// checking the WordPress connection.
        /// </summary>
        [HttpGet]
        [Route("list-warehouses")]
        [Authorize]
        public async Task<IActionResult> ListWarehouses()
        {
            var Result = await CTX.Uow.Product.Value.STP_API_SelectWarehouses(CTX.SessionUser.Credential);
            return Ok(Result);
        }

        /// <summary>
        /// Reads warehouse and gateway data from the connected store, one after the other, and
        /// returns both in one object.
        /// </summary>
        [HttpGet]
        [Route("ttttttt")]
        [Authorize]
        public async Task<IActionResult> WarehouseAndGateway()
        {
            if (!WordpressService.WpIsConnected) { return BadRequest(); }
            var GetWarehouse = await WordpressService.WpApp.Value.Config.GetWarehouse();
            var Gateway = await WordpressService.WpApp.Value.Config.GetGateway();
            return Ok(new
            {
                Warehouse= GetWarehouse,
                Gateway= Gateway,
            });
        }

        /// <summary>
        /// Lists the user's level-one accounts.
        /// </summary>
        [HttpGet]
        [Route("list-bank")]
        [Authorize]
        public async Task<IActionResult> ListBanks()
        {
            var accounts = await CTX.Uow.Account.Value.STP_API_SelectAccountsL1(CTX.SessionUser.Credential);
            // Only accounts whose AccountTypeId equals 4 are returned.
            var Result = accounts.Where(w => w.AccountTypeId == 4).ToList();
            return Ok(Result);
        }

        /// <summary>
        /// Import endpoints all follow one pattern: 400 when not connected, the current status when
        /// the job is already running, otherwise set the status message, queue the job with the
        /// caller's credential and return the status.
        /// </summary>
        [HttpGet]
        [Route("import_users")]
        [Authorize]
        public async Task<IActionResult> Import_Users()
        {
            if (!WordpressService.WpIsConnected) { return BadRequest(); }
            // Keeps a second copy from being queued while the shared Running flag is set.
            if (WordpressService.Import_Users_Running) { return Ok(new { running = WordpressService.Import_Users_Running, message = WordpressService.Import_Users_Message }); }
            WordpressService.Import_Users_Message = "در صف قرار گرفته است.";
            // The credential is captured now and passed as the work item's argument, because the
            // background job runs after this request, and its session user, are gone.
            await CTX.TaskQueue.QueueBackgroundWorkItemAsync(WordpressService.ImportUsers, CTX.SessionUser.Credential);
            return Ok(new { running = WordpressService.Import_Users_Running, message = WordpressService.Import_Users_Message });
        }

        /// <summary>
        /// Polling endpoint; it only reads the shared flag and message, so it works even when the
        /// store is not connected.
        /// </summary>
        [HttpGet]
        [Route("import-users-status")]
        [Authorize]
        public IActionResult Import_Users_Status()
        {
            return Ok(new { running = WordpressService.Import_Users_Running, message = WordpressService.Import_Users_Message });
        }


        /// <summary>
        /// Runs the user update inline, not queued, and returns the service result. This is the URL
        /// Login registers under UpdatePerson_Hook_List.
        /// </summary>
        [HttpPost]
        [Route("users/update")]
        [Authorize]
        public async Task<IActionResult> Update_Users([FromBody] UpdatePersonRequest model)
        {
            if (!WordpressService.WpIsConnected) { return BadRequest(); }
            return Ok(await WordpressService.UpdateUser(CTX, model));
        }


        /// <summary>
        /// Queues the product-group import using the same running check and status message as the
        /// other imports.
        /// </summary>
        [HttpGet]
        [Route("import-product-group")]
        [Authorize]
        public async Task<IActionResult> Import_ProductGroup()
        {
            if (!WordpressService.WpIsConnected) { return BadRequest(); }
            if (WordpressService.Import_ProductGroup_Running) { return Ok(new { running = WordpressService.Import_ProductGroup_Running, message = WordpressService.Import_ProductGroup_Message }); }
            WordpressService.Import_ProductGroup_Message = "در صف قرار گرفته است.";
            await CTX.TaskQueue.QueueBackgroundWorkItemAsync(WordpressService.ImportProductGroup, CTX.SessionUser.Credential);
            return Ok(new { running = WordpressService.Import_ProductGroup_Running, message = WordpressService.Import_ProductGroup_Message });
        }

        [HttpGet]
        [Route("import-product-group-status")]
        [Authorize]
        public IActionResult Import_ProductGroup_Status()
        {
            return Ok(new { running = WordpressService.Import_ProductGroup_Running, message = WordpressService.Import_ProductGroup_Message });
        }


        /// <summary>
        /// Updates one product group inline with the groupId and number taken from the query
        /// string.
        /// </summary>
        [HttpGet]
        [Route("group/update")]
        [Authorize]
        public async Task<IActionResult> Update_ProductGroup(int groupId, int number)
        {
            if (!WordpressService.WpIsConnected) { return BadRequest(); }
            await WordpressService.UpdateProductGroup(CTX, groupId, number);
            return Ok();
        }



        /// <summary>
        /// Queues the product-image import using the shared running flag and message pattern.
        /// </summary>
        [HttpGet]
        [Route("import-product-image")]
        [Authorize]
        public async Task<IActionResult> Import_ProductImage()
        {
            if (!WordpressService.WpIsConnected) { return BadRequest(); }
            if (WordpressService.Import_Product_Image_Running) { return Ok(new { running = WordpressService.Import_Product_Image_Running, message = WordpressService.Import_Product_Image_Message }); }
            WordpressService.Import_Product_Image_Message = "در صف قرار گرفته است.";
            await CTX.TaskQueue.QueueBackgroundWorkItemAsync(WordpressService.ImportProductImage, CTX.SessionUser.Credential);
            return Ok(new { running = WordpressService.Import_Product_Image_Running, message = WordpressService.Import_Product_Image_Message });
        }

        [HttpGet]
        [Route("import-product-image-status")]
        [Authorize]
        public IActionResult Import_Product_Image_Status()
        {
            return Ok(new { running = WordpressService.Import_Product_Image_Running, message = WordpressService.Import_Product_Image_Message });
        }


        /// <summary>
        /// Updates one product's image inline and returns the fixed text "test" once the call
        /// completes.
        /// </summary>
        [HttpGet]
        [Route("product-image/update")]
        [Authorize]
        public async Task<IActionResult> Update_ProductImage(int productId)
        {
            if (!WordpressService.WpIsConnected) { return BadRequest(); }
            await WordpressService.UpdateProductImage(CTX, productId);
            return Ok("test");
        }

        /// <summary>
        /// Serves one stored image of a product under a URL that ends in image.png whatever the
        /// real format; the Content-Type comes from the bytes.
        /// </summary>
        [HttpGet]
        [Route("product-download-image/{id}/{number}/image.png")]
        public async Task<IActionResult> DownloadImage(int id, int number)
        {
            var Images = await CTX.Uow.Product.Value.STP_API_GetProductImages(CTX.SessionUser.Credential, new int[] { id });
            // number 1 selects Image1 and any other value, for example 2 or 7, selects Image2. No
            // product or no image in that slot gives 404.
            Byte[] imageBytes = number == 1 ? Images.FirstOrDefault()?.Image1 : Images.FirstOrDefault()?.Image2;
            if (imageBytes == null) { return NotFound(); }
            // The type is sniffed from the leading bytes, and the file name then follows it.
            // Example: bytes starting FF D8 give image/jpeg and the name image.jpg.
            string mimeType = GetImageMimeType(imageBytes);
            string filename = $"image.{GetImageExtension(mimeType)}";
            // inline asks the browser to display the image rather than save it.
            Response.Headers.Append("Content-Disposition", $"inline; filename={filename}");
            return File(imageBytes, mimeType);
        }

        /// <summary>
        /// Checks the leading bytes against fixed signatures in order, and the first match wins.
        /// Each check first requires the buffer to be strictly longer than the bytes it compares,
        /// so indexing never goes past the end.
        /// </summary>
        private string GetImageMimeType(byte[] imageBytes)
        {
            if (imageBytes.Length > 2 && imageBytes[0] == 0xFF && imageBytes[1] == 0xD8)
            {
                return "image/jpeg"; // JPEG
            }
            // All eight leading bytes must match.
            if (imageBytes.Length > 8 && imageBytes[0] == 0x89 && imageBytes[1] == 0x50 && imageBytes[2] == 0x4E && imageBytes[3] == 0x47 &&
                imageBytes[4] == 0x0D && imageBytes[5] == 0x0A && imageBytes[6] == 0x1A && imageBytes[7] == 0x0A)
            {
                return "image/png"; // PNG
            }
            // Accepts either value in the fifth byte, so both GIF variants map to image/gif.
            if (imageBytes.Length > 6 && imageBytes[0] == 0x47 && imageBytes[1] == 0x49 && imageBytes[2] == 0x46 && imageBytes[3] == 0x38 &&
                (imageBytes[4] == 0x39 || imageBytes[4] == 0x37) && imageBytes[5] == 0x61)
            {
                return "image/gif"; // GIF
            }
            if (imageBytes.Length > 2 && imageBytes[0] == 0x42 && imageBytes[1] == 0x4D)
            {
                return "image/bmp"; // BMP
            }
            // Bytes that match no signature fall back to this generic type, which
            // GetImageExtension maps to "bin".
            return "application/octet-stream"; // فایل باینری عمومی
        }

        /// <summary>
        /// Maps only the four types GetImageMimeType can produce; any other string gives "bin".
        /// </summary>
        private string GetImageExtension(string mimeType)
        {
            return mimeType switch
            {
                "image/jpeg" => "jpg",
                "image/png" => "png",
                "image/gif" => "gif",
                "image/bmp" => "bmp",
                _ => "bin"
            };
        }

        /// <summary>
        /// Queues the product import using the shared running flag and message.
        /// </summary>
        [HttpGet]
        [Route("import-product")]
        [Authorize]
        public async Task<IActionResult> Import_Product()
        {
            if (!WordpressService.WpIsConnected) { return BadRequest(); }
            if (WordpressService.Import_Product_Running) { return Ok(new { running = WordpressService.Import_Product_Running, message = WordpressService.Import_Product_Message }); }
            WordpressService.Import_Product_Message = "در صف قرار گرفته است.";
            await CTX.TaskQueue.QueueBackgroundWorkItemAsync(WordpressService.ImportProduct, CTX.SessionUser.Credential);
            return Ok(new { running = WordpressService.Import_Product_Running, message = WordpressService.Import_Product_Message });
        }

        [HttpGet]
        [Route("import-product-status")]
        [Authorize]
        public IActionResult Import_Product_Status()
        {
            return Ok(new { running = WordpressService.Import_Product_Running, message = WordpressService.Import_Product_Message });
        }


        /// <summary>
        /// Removes a single product from the store through the batch call, using a one-element
        /// array of its id as text. This is the URL registered under DeleteProduct_Hook_List.
        /// </summary>
        [HttpPost]
        [Route("product/delete")]
        [Authorize]
        public async Task<IActionResult> Delete_Product([FromBody] DeleteProductRequest model)
        {
            if (!WordpressService.WpIsConnected) { return BadRequest(); }
            // The response is Ok whatever the batch call returns.
            var result =await WordpressService.WpApp.Value.Update.ProductRemoveBatch(new string[] { model.ProductId.ToString() });
            return Ok();
        }

        /// <summary>
        /// The service builds the whole HTTP result, so its status code passes straight to the
        /// caller.
        /// </summary>
        [HttpPost]
        [Route("product/update")]
        [Authorize]
        public async Task<IActionResult> Update_Product([FromBody] UpdateProductRequest model)
        {
            if (!WordpressService.WpIsConnected) { return BadRequest(); }
            return await WordpressService.UpdateProduct(CTX, model);
        }


        /// <summary>
        /// Queues the color import using the shared running flag and message.
        /// </summary>
        [HttpGet]
        [Route("import-color")]
        [Authorize]
        public async Task<IActionResult> Import_Color()
        {
            if (!WordpressService.WpIsConnected) { return BadRequest(); }
            if (WordpressService.Import_Color_Running) { return Ok(new { running = WordpressService.Import_Color_Running, message = WordpressService.Import_Color_Message }); }
            WordpressService.Import_Color_Message = "در صف قرار گرفته است.";
            await CTX.TaskQueue.QueueBackgroundWorkItemAsync(WordpressService.ImportColor, CTX.SessionUser.Credential);
            return Ok(new { running = WordpressService.Import_Color_Running, message = WordpressService.Import_Color_Message });
        }

        [HttpGet]
        [Route("import-color-status")]
        [Authorize]
        public IActionResult Import_Color_Status()
        {
            return Ok(new { running = WordpressService.Import_Color_Running, message = WordpressService.Import_Color_Message });
        }

        /// <summary>
        /// Queues the size import using the shared running flag and message.
        /// </summary>
        [HttpGet]
        [Route("import-size")]
        [Authorize]
        public async Task<IActionResult> Import_Size()
        {
            if (!WordpressService.WpIsConnected) { return BadRequest(); }
            if (WordpressService.Import_Size_Running) { return Ok(new { running = WordpressService.Import_Size_Running, message = WordpressService.Import_Size_Message }); }
            WordpressService.Import_Size_Message = "در صف قرار گرفته است.";
            await CTX.TaskQueue.QueueBackgroundWorkItemAsync(WordpressService.ImportSize, CTX.SessionUser.Credential);
            return Ok(new { running = WordpressService.Import_Size_Running, message = WordpressService.Import_Size_Message });
        }

        [HttpGet]
        [Route("import-size-status")]
        [Authorize]
        public IActionResult Import_Size_Status()
        {
            return Ok(new { running = WordpressService.Import_Size_Running, message = WordpressService.Import_Size_Message });
        }

        /// <summary>
        /// Queues the variation import using the shared running flag and message.
        /// </summary>
        [HttpGet]
        [Route("import-variation")]
        [Authorize]
        public async Task<IActionResult> Import_Variation()
        {
            if (!WordpressService.WpIsConnected) { return BadRequest(); }
            if (WordpressService.Import_Variation_Running) { return Ok(new { running = WordpressService.Import_Variation_Running, message = WordpressService.Import_Variation_Message }); }
            WordpressService.Import_Variation_Message = "در صف قرار گرفته است.";
            await CTX.TaskQueue.QueueBackgroundWorkItemAsync(WordpressService.ImportVariation, CTX.SessionUser.Credential);
            return Ok(new { running = WordpressService.Import_Variation_Running, message = WordpressService.Import_Variation_Message });
        }

        [HttpGet]
        [Route("import-variation-status")]
        [Authorize]
        public IActionResult Import_Variation_Status()
        {
            return Ok(new { running = WordpressService.Import_Variation_Running, message = WordpressService.Import_Variation_Message });
        }


        /// <summary>
        /// Applies one variation update inline. This is the URL Login registers under
        /// UpdateQuantity_Hook_List.
        /// </summary>
        [HttpPost]
        [Route("update-variation")]
        [Authorize]
        public async Task<IActionResult> Update_Variation([FromBody] UpdateVariationRequest model)
        {
            if (!WordpressService.WpIsConnected) { return BadRequest(); }
            await WordpressService.UpdateVariation(CTX, model);
            return Ok();
        }


        /// <summary>
        /// Queues the price import; it uses its own Import_Product_Price flag and message, separate
        /// from the product import's.
        /// </summary>
        [HttpGet]
        [Route("import-product-price")]
        [Authorize]
        public async Task<IActionResult> Import_Product_Price()
        {
            if (!WordpressService.WpIsConnected) { return BadRequest(); }
            if (WordpressService.Import_Product_Price_Running) { return Ok(new { running = WordpressService.Import_Product_Price_Running, message = WordpressService.Import_Product_Price_Message }); }
            WordpressService.Import_Product_Price_Message = "در صف قرار گرفته است.";
            await CTX.TaskQueue.QueueBackgroundWorkItemAsync(WordpressService.ImportProduct_Price, CTX.SessionUser.Credential);
            return Ok(new { running = WordpressService.Import_Product_Price_Running, message = WordpressService.Import_Product_Price_Message });
        }

        [HttpGet]
        [Route("import-product-price-status")]
        [Authorize]
        public IActionResult Import_Product_Price_Status()
        {
            return Ok(new { running = WordpressService.Import_Product_Price_Running, message = WordpressService.Import_Product_Price_Message });
        }

        /// <summary>
        /// Queues the order from the request body together with the caller's credential as a single
        /// tuple argument, and returns right away without waiting for it.
        /// </summary>
        [HttpPost]
        [Route("add-order")]
        [Authorize]
        public async Task<IActionResult> AddOrder([FromBody]AddOrderRequest order)
        {
            if (!WordpressService.WpIsConnected) { return BadRequest(); }
            await CTX.TaskQueue.QueueBackgroundWorkItemAsync(WordpressService.AddOrderTask, (order, CTX.SessionUser.Credential));
            return Ok();
        }

        /// <summary>
        /// Queues the order given by its id, with no connection check, and replies with running set
        /// to true plus the product import's current message.
        /// </summary>
        [HttpGet]
        [Route("add-order/{orderId}")]
        [Authorize]
        public async Task<IActionResult> Add_Order(ulong orderId)
        {
            await CTX.TaskQueue.QueueBackgroundWorkItemAsync(WordpressService.AddOrder, (orderId, CTX.SessionUser.Credential));
            return Ok(new { running = true, message = WordpressService.Import_Product_Message });
        }


        /// <summary>
        /// Checks the requested quantities against one warehouse and returns only the lines that
        /// are short. It takes two passes: build the lookup list from the SKUs, query once, then
        /// match each line.
        /// </summary>
        [HttpPost]
        [Route("stock-check")]
        [Authorize]
        public async Task<IActionResult> CheckStock([FromBody] ProductStockRequest request)
        {
            try
            {
                // A null request, null product list or empty list gives 400 before anything is
                // queried.
                if (request?.Products == null || !request.Products.Any())
                {
                    return BadRequest("Invalid request.");
                }

                var productVariationTypes = new List<ProductVariationType>();
                foreach (var product in request.Products)
                {
                    // The product id, size and color are all parsed from the SKU text by
                    // WordpressService.
                    var productId = WordpressService.getIdFormProductSku(product.ProductSku);
                    // VariationId 0 marks a simple product, looked up with null color and size;
                    // any other value means a variation identified by the color and size in its
                    // SKU.
                    if (product.VariationId == 0)
                    {
                        // One unparsable SKU rejects the whole request, so the second pass can
                        // rely on every id having a value.
                        if (productId == null) { return BadRequest("Invalid request."); }
                        productVariationTypes.Add(new ProductVariationType { Id = productId.Value, Color = null, Size = null });
                    }
                    else
                    {
                        var productSize = WordpressService.getSizeFormProductSku(product.ProductSku);
                        var productColor = WordpressService.getColorFormProductSku(product.ProductSku);
                        if (productId == null) { return BadRequest("Invalid request."); }
                        productVariationTypes.Add(new ProductVariationType { Id = productId.Value, Color = productColor, Size = productSize });
                    }
                }

                // One stored-procedure call returns what is available in request.WarehouseId for
                // all the requested ids, colors and sizes.
                var productVariations = await CTX.Uow.Product.Value.STP_API_GetAvailableProducts(CTX.SessionUser.Credential, request.WarehouseId, productVariationTypes);
                // Identify products with insufficient inventory
                var lackInventoryVariations = new List<ProductVariation>();
                foreach (var product in request.Products)
                {
                    // The SKU is parsed again and gives the same id as in the first pass, which
                    // already rejected null ids, so .Value cannot fail here.
                    var productId = WordpressService.getIdFormProductSku(product.ProductSku);
                    if (product.VariationId == 0)
                    {
                        // A simple product matches only a row that has neither color nor size.
                        var productVariation = productVariations.FirstOrDefault(w => w.ProductId == productId.Value && !w.Color.HasValue && !w.Size.HasValue);
                        // A line is short when no row matches or the available quantity is below
                        // the request. Example: 5 requested and 3 available adds the line with
                        // Quantity 3; 3 requested and 3 available passes.
                        if (productVariation != null && !(productVariation.Quantity < product.Quantity)){ continue; }
                        // Reports the request's own ProductId, not the id parsed from the SKU,
                        // with 0 when nothing was found.
                        lackInventoryVariations.Add(new ProductVariation { ProductId = product.ProductId, Quantity = productVariation?.Quantity??0 });
                    }
                    else
                    {
                        var productSize = WordpressService.getSizeFormProductSku(product.ProductSku);
                        var productColor = WordpressService.getColorFormProductSku(product.ProductSku);
                        // A variation needs an exact id, color and size match; a null color or
                        // size in the SKU matches only rows where that value is also null.
                        var productVariation = productVariations.Where(w => w.ProductId == productId && w.Color == productColor && w.Size == productSize).FirstOrDefault();
                        if (productVariation != null && !(productVariation.Quantity < product.Quantity)) { continue; }
                        lackInventoryVariations.Add(new ProductVariation { ProductId = product.ProductId, Quantity = productVariation?.Quantity ?? 0, Color = productColor, Size = productSize });
                    }
                }

                var response = new ProductStockResponse
                {
                    LackInventoryVariations = lackInventoryVariations
                };
                return Ok(response);
            }
            catch (Exception ex)
            {
  
                // Any failure is logged under this method's name and the caller gets a bare 400.
                CTX.Logger.Log(System.Reflection.MethodBase.GetCurrentMethod()?.Name ?? "", ex.ToString());
                return BadRequest();
            }

        }
         

        /// <summary>
        /// Returns dashboard data for the calling user and the account in the request, with no
        /// connection check.
        /// </summary>
        [HttpPost]
        [Route("dashboard")]
        [Authorize]
        public async Task<IActionResult> Dashboard([FromBody] DashboardRequest request) { 
            var Result = await CTX.Uow.Extra.Value.STP_API_WP_Dashboard_SelectData(CTX.SessionUser.Credential, request.AccountId);
            return Ok(Result);
        }


        /// <summary>
        /// Removes store products that the accounting side reports for removal, in batches of 1000,
        /// and stores the number of finished batches in WP_LastProductDeleteSync after each one.
        /// </summary>
        [HttpGet]
        [Route("SelectProductsForRemove")]
        [Authorize]
        public async Task<IActionResult> SelectProductsForRemove()
        {
            if (!WordpressService.WpIsConnected) { return BadRequest(); }
            while (true)
            {
                try
                {
                    // Gets the ids of the products currently in the store; their AccountingId
                    // values are what the stored procedure compares.
                    var ProductsId = await WordpressService.WpApp.Value.Extra.GetProductListId();

                    var items = await CTX.Uow.Product.Value.STP_API_WP_SelectProductsForRemove(CTX.SessionUser.Credential, ProductsId.Select(s => s.AccountingId).ToArray());
                    // The progress setting is written as 0 and then read back, so a new run starts
                    // from the first batch.
                    await CTX.Uow.Setting.Value.STP_API_SetSettings(CTX.SessionUser.Credential, "WP_LastProductDeleteSync", "0");
                    var settings = await CTX.Uow.Setting.Value.STP_API_GetSettings(CTX.SessionUser.Credential, "WP_LastProductDeleteSync");
                    // No stored row means starting at batch 0; a non-numeric value would make
                    // int.Parse throw.
                    var i = settings.Count > 0 ? int.Parse(settings[0].Value) : 0;
                    int batchCount = 1000;
                    while (true)
                    {
                        // Batch i covers items i*1000 to i*1000+999. Example: 2500 items give
                        // batches of 1000, 1000 and 500, then Skip(3000) is empty and the loop
                        // ends with i = 3.
                        var c = items.Skip(i * batchCount).Take(batchCount);
                        if (c.Count() == 0)
                        {
                            break;
                        }
                        // Remove a batch of products
                        try
                        {
                            // Each batch sends the ids as strings. An error is rethrown, which
                            // stops the loop and leaves the last finished batch number in the
                            // setting.
                            var d = await WordpressService.WpApp.Value.Update.ProductRemoveBatch(c.Select(s => s.ToString()).ToArray());
                            i = i + 1;
                            await CTX.Uow.Setting.Value.STP_API_SetSettings(CTX.SessionUser.Credential, "WP_LastProductDeleteSync", i.ToString());
                        }
                        catch { throw; }
                    }
                    // When every batch has finished, the progress is set back to 0.
                    await CTX.Uow.Setting.Value.STP_API_SetSettings(CTX.SessionUser.Credential, "WP_LastProductDeleteSync", "0");
                    return Ok();
                }
                catch
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// Queues the job that sends orders, guarded by its own Send_Orders running flag and
        /// message in the same pattern as the imports.
        /// </summary>
        [HttpGet]
        [Route("send-orders")]
        [Authorize]
        public async Task<IActionResult> Send_Orders()
        {
            if (!WordpressService.WpIsConnected) { return BadRequest(); }
            if (WordpressService.Send_Orders_Running) { return Ok(new { running = WordpressService.Send_Orders_Running, message = WordpressService.Send_Orders_Message }); }
            WordpressService.Send_Orders_Message = "در صف قرار گرفته است.";
            await CTX.TaskQueue.QueueBackgroundWorkItemAsync(WordpressService.SendOrders, CTX.SessionUser.Credential);
            return Ok(new { running = WordpressService.Send_Orders_Running, message = WordpressService.Send_Orders_Message });
        }

        /// <summary>
        /// Polling endpoint for the send-orders job; it reads only the shared flag and message.
        /// </summary>
        [HttpGet]
        [Route("send-orders-status")]
        [Authorize]
        public IActionResult Send_Orders_Status()
        {
            return Ok(new { running = WordpressService.Send_Orders_Running, message = WordpressService.Send_Orders_Message });
        }
    }
}
