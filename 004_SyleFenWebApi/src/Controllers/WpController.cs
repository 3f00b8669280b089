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
    [ApiController]
    [Route("/v1/wp")]
    public class WpController : BaseApiController<WpController>
    {
        public WpController(ILogger<WpController> logger, IAppContext context)
            : base(context, logger)
        { }

        [HttpPost]
        [AllowAnonymous]
        [Route("activation-login")]
        public async Task<IActionResult> ActivationLogin([FromBody] ActivationLoginWpModel login)
        {
            var activationResult = await CTX.AuthService.Activation(login.Code, login.DeviceCode, login.DeviceInfo);
            if (activationResult != null)
            {
                var verifyResult = await CTX.AuthService.Verify(ApplicationType.Wordpress, login.Code, activationResult.ActivationToken, login.DeviceCode, login.DeviceInfo);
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

                        await CTX.Uow.Setting.Value.STP_API_SetSettings(credential, "Background_UserId", login.UserId.ToString());

                        return Ok(loginResult);
                    }
                }
            }

            return Unauthorized();
        }


        [HttpPost]
        [AllowAnonymous]
        [Route("login")]
        public async Task<IActionResult> Login([FromBody] LoginWpModel login)
        {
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

                    await CTX.Uow.Setting.Value.STP_API_SetSettings(credential, "WordpressApiUser", login.WordpressApiUser);
                    await CTX.Uow.Setting.Value.STP_API_SetSettings(credential, "WordpressApiSecret", login.WordpressApiSecret);
                    await CTX.Uow.Setting.Value.STP_API_SetSettings(credential, "WoocommerceApiConsumerKey", login.WoocommerceApiConsumerKey);
                    await CTX.Uow.Setting.Value.STP_API_SetSettings(credential, "WoocommerceApiConsumerSecret", login.WoocommerceApiConsumerSecret);
                    await CTX.Uow.Setting.Value.STP_API_SetSettings(credential, "WoocommerceInstituteKey", login.InstituteKey ?? "");
                    await CTX.Uow.Setting.Value.STP_API_SetSettings(credential, "Background_UserId", login.UserId.ToString());
                    await CTX.Uow.Setting.Value.STP_API_SetSettings(credential, "WordpressApiUrl", login.WordpressApiUrl);
                    await CTX.Uow.Setting.Value.STP_API_SetSettings(credential, "WordpressDatabase_NAME", login.WordpressDatabase_NAME);
                    await CTX.Uow.Setting.Value.STP_API_SetSettings(credential, "WordpressDatabase_USER", login.WordpressDatabase_USER);
                    await CTX.Uow.Setting.Value.STP_API_SetSettings(credential, "WordpressDatabase_PASSWORD", login.WordpressDatabase_PASSWORD);
                    await CTX.Uow.Setting.Value.STP_API_SetSettings(credential, "WordpressDatabase_HOST", login.WordpressDatabase_HOST);
                    await CTX.Uow.Setting.Value.STP_API_SetSettings(credential, "WordpressSERVER_ADDR", login.SERVER_ADDR);
                    await CTX.Uow.Setting.Value.STP_API_SetSettings(credential, "WordpressPublicIp", login.PublicIp);
                    await CTX.Uow.Setting.Value.STP_API_SetSettings(credential, "WordpressApiToken", loginResult.Token);


                    var Institute = CTX.AppSetting.Institutes.Where(s => s.Key == login.InstituteKey).FirstOrDefault();

                    // update products
                    await AddConsumer(credential, "UpdateQuantity_Hook_List", Institute.ApiAddressFromDb + "/v1/wp/update-variation", "Authorization:Bearer " + loginResult.Token);
                    // Sync Users
                    await AddConsumer(credential, "UpdatePerson_Hook_List", Institute.ApiAddressFromDb + "/v1/wp/users/update", "Authorization:Bearer " + loginResult.Token);
                    await AddConsumer(credential, "DeletePerson_Hook_List", Institute.ApiAddressFromDb + "/v1/wp/users/delete", "Authorization:Bearer " + loginResult.Token);
                    // Sync Products
                    await AddConsumer(credential, "UpdateProduct_Hook_List", Institute.ApiAddressFromDb + "/v1/wp/product/update", "Authorization:Bearer " + loginResult.Token);
                    await AddConsumer(credential, "DeleteProduct_Hook_List", Institute.ApiAddressFromDb + "/v1/wp/product/delete", "Authorization:Bearer " + loginResult.Token);


                    await CTX.Uow.Setting.Value.STP_API_SetSettings(credential, "Url_sb_handler", Institute.ApiAddressFromDb + "/v1/sb_handler", "");
                    await CTX.Uow.Setting.Value.STP_API_SetSettings(credential, "Token_sb_handler", "Bearer " + loginResult.Token, "");

                    WordpressService.Config(CTX);
                    return Ok(loginResult);
                }
            }

            return Unauthorized();
        }


        private async Task AddConsumer(SyleFen.DataLayer.Models.CredentialModel credential, string hook, string url, string token)
        {
            var UpdatePerson_Hook_List = await CTX.Uow.Setting.Value.STP_API_GetSetting(credential, hook);
            var UpdatePerson_Hook = new List<SbHookConsumer>();
            if (UpdatePerson_Hook_List != null && !string.IsNullOrEmpty(UpdatePerson_Hook_List.Value))
            {
                try
                {
                    UpdatePerson_Hook = JsonConvert.DeserializeObject<List<SbHookConsumer>>(UpdatePerson_Hook_List.Value) ?? UpdatePerson_Hook;
                }
                catch { }
            }
            UpdatePerson_Hook.RemoveAll(w => w.Url == url);
            UpdatePerson_Hook.Add(new SbHookConsumer() { Url = url, Token = token });
            var UpdatePerson_Hook_json = JsonConvert.SerializeObject(UpdatePerson_Hook);
            await CTX.Uow.Setting.Value.STP_API_SetSettings(credential, hook, UpdatePerson_Hook_json);
        }

        [HttpGet]
        [Route("Ping")]
        public string Ping()
        {
            return "Pong";
        }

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


        [HttpGet]
        [Route("list-warehouses")]
        [Authorize]
        public async Task<IActionResult> ListWarehouses()
        {
            var Result = await CTX.Uow.Product.Value.STP_API_SelectWarehouses(CTX.SessionUser.Credential);
            return Ok(Result);
        }

        [HttpGet]
        [Route("ttttttt")]
        [Authorize]
        public async Task<IActionResult> TTTTT()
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

        [HttpGet]
        [Route("list-bank")]
        [Authorize]
        public async Task<IActionResult> ListBanks()
        {
            var banck = await CTX.Uow.Account.Value.STP_API_SelectAccountsL1(CTX.SessionUser.Credential);
            var Result = banck.Where(w => w.AccountTypeId == 4).ToList();
            return Ok(Result);
        }

        [HttpGet]
        [Route("import_users")]
        [Authorize]
        public async Task<IActionResult> Import_Users()
        {
            if (!WordpressService.WpIsConnected) { return BadRequest(); }
            if (WordpressService.Import_Users_Running) { return Ok(new { running = WordpressService.Import_Users_Running, message = WordpressService.Import_Users_Message }); }
            WordpressService.Import_Users_Message = "در صف قرار گرفته است.";
            await CTX.TaskQueue.QueueBackgroundWorkItemAsync(WordpressService.ImportUsers, CTX.SessionUser.Credential);
            return Ok(new { running = WordpressService.Import_Users_Running, message = WordpressService.Import_Users_Message });
        }

        [HttpGet]
        [Route("import-users-status")]
        [Authorize]
        public IActionResult Import_Users_Status()
        {
            return Ok(new { running = WordpressService.Import_Users_Running, message = WordpressService.Import_Users_Message });
        }


        [HttpPost]
        [Route("users/update")]
        [Authorize]
        public async Task<IActionResult> Update_Users([FromBody] UpdatePersonRequest model)
        {
            if (!WordpressService.WpIsConnected) { return BadRequest(); }
            try
            {
                var syncUserModel = await WordpressService.WpApp.Value.Config.GetSyncUser();
                var person = await CTX.Uow.Person.Value.STP_API_GetPerson(CTX.SessionUser.Credential, model.PersonId);
                var parms = new Dictionary<string, string>();
                parms.Add("users", person.AccountId.ToString());
                parms["key"] = "pacc_sku";
                var dbSku = await WordpressService.WpApp.Value.UserMeta.GetAll(parms);
                var host = new Uri(WordpressService.WordpressApiUrl).Host;
                if (host == "127.0.0.1")
                {
                    host = "shop.example";
                }

                if (person.Mobile.IsNullOrEmpty())
                {
                    return Ok(false);
                }
                person.Mobile = person.Mobile.Trim().TrimStart('0');
                // Adjusted regex to include Unicode for Persian and Arabic numerals

                

                if (!Regex.Match(person.Mobile, "^[0۰]{0,1}[1-9۱۲۳۴۵۶۷۸۹]{1}[0-9۰۱۲۳۴۵۶۷۸۹]{9}$").Success)
                {
                    return Ok(false);
                }

                var oldSku = dbSku.FirstOrDefault(w => w.value == person.AccountId.ToString() && w.key== "pacc_sku");
                if (oldSku != null)
                {
                    if (oldSku.user_id != null)
                    {
                        var customer = await WordpressService.Wc.Value.Customer.Get(oldSku.user_id.Value);

                        var newCustomerData = new WooCommerceNET.WooCommerce.v3.Customer
                        {
                            id = customer.id,
                            email = "customers+" + person.Mobile + "@" + host,
                        };


                        if (syncUserModel.pacc_user_first_name)
                        {
                            newCustomerData.first_name = person.Title;
                        }
                        if (syncUserModel.pacc_user_address)
                        {
                            newCustomerData.shipping = new WooCommerceNET.WooCommerce.v3.CustomerShipping()
                            {
                                address_1 = person.Address,
                            };
                        }

                        await WordpressService.Wc.Value.Customer.Update(oldSku.user_id.Value, newCustomerData);

                        // update phone
                        parms = new Dictionary<string, string>();
                        parms["key"] = "digits_phone";
                        var oldPhone = await WordpressService.WpApp.Value.UserMeta.GetAll(parms);
                        var id = oldPhone.FirstOrDefault(w => w.user_id == oldSku.user_id && w.key == "digits_phone");
                        if (id != null)
                        {
                            id.user_id = oldSku.user_id.Value;
                            id.value = "+98" + person.Mobile;
                            await WordpressService.WpApp.Value.UserMeta.Update(id.id.Value, id);
                        }
                        else
                        {
                            UserMeta u = new UserMeta()
                            {
                                key = "digits_phone",
                                user_id = oldSku.user_id.Value,
                                value = "+98" + person.Mobile
                            };
                            await WordpressService.WpApp.Value.UserMeta.Add(u);
                        }


                        parms["key"] = "digits_phone_no";
                        var oldPhone_no = await WordpressService.WpApp.Value.UserMeta.GetAll(parms); ;
                        id = oldPhone_no.FirstOrDefault(w => w.user_id == oldSku.user_id && w.key == "digits_phone_no");
                        if (id != null)
                        {
                            id.user_id = oldSku.user_id.Value;
                            id.value = person.Mobile;
                            await WordpressService.WpApp.Value.UserMeta.Update(id.id.Value, id);
                        }
                        else
                        {
                            UserMeta u = new UserMeta()
                            {
                                key = "digits_phone_no",
                                user_id = oldSku.user_id.Value,
                                value = person.Mobile
                            };
                            await WordpressService.WpApp.Value.UserMeta.Add(u);
                        }

                        parms["key"] = "digt_countrycode";
                        var oldCountryCode = await WordpressService.WpApp.Value.UserMeta.GetAll(parms); ;
                        id = oldCountryCode.FirstOrDefault(w => w.user_id == oldSku.user_id && w.key == "digt_countrycode");
                        if (id != null)
                        {
                            id.user_id = oldSku.user_id.Value;
                            id.value = "+98";
                            await WordpressService.WpApp.Value.UserMeta.Update(id.id.Value, id);
                        }
                        else
                        {
                            UserMeta u = new UserMeta()
                            {
                                key = "digt_countrycode",
                                user_id = oldSku.user_id.Value,
                                value = "+98"
                            };
                            await WordpressService.WpApp.Value.UserMeta.Add(u);
                        }
                    }

                }
                else
                {
                    Customer newCustomer = new Customer() { username = person.Mobile, email = "customers+" + person.Mobile + "@" + host, password = "<customer-default-password>" };
                    if (syncUserModel.pacc_user_first_name)
                    {
                        newCustomer.first_name = person.Title;
                    }
                    if (syncUserModel.pacc_user_address)
                    {
                        newCustomer.shipping = new WooCommerceNET.WooCommerce.v3.CustomerShipping() { address_1 = person.Address };
                    }

                    newCustomer = await WordpressService.Wc.Value.Customer.Add(newCustomer);
                    await WordpressService.WpApp.Value.UserMeta.Add(new UserMeta() { key = "pacc_sku", user_id = newCustomer.id, value = person.AccountId.ToString() });
                    await WordpressService.WpApp.Value.UserMeta.Add(new UserMeta() { key = "digits_phone", user_id = newCustomer.id, value = "+98" + person.Mobile });
                    await WordpressService.WpApp.Value.UserMeta.Add(new UserMeta() { key = "digits_phone_no", user_id = newCustomer.id, value = person.Mobile });
                    await WordpressService.WpApp.Value.UserMeta.Add(new UserMeta() { key = "digt_countrycode", user_id = newCustomer.id, value = "+98" });
                }
                return Ok(true);
            }
            catch (Exception ex)
            {
                CTX.Logger.Log(ex.Message, "users/update");
                throw;
            }
        }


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


        [HttpGet]
        [Route("group/update")]
        [Authorize]
        public async Task<IActionResult> Update_ProductGroup(int groupId, int number)
        {
            if (!WordpressService.WpIsConnected) { return BadRequest(); }
            var syncProductGroupModel = await WordpressService.WpApp.Value.Config.GetSyncProductGroup();
            var group = await CTX.Uow.Product.Value.STP_API_GetProductGroup(CTX.SessionUser.Credential, groupId, number);
            var categories = await WordpressService.Wc.Value.Category.GetAll();
            var parms = new Dictionary<string, string>();
            parms.Add("values", group.Id + "-" + number);
            parms.Add("key", "pacc_sku_group");
            var dbProductGroup = await WordpressService.WpApp.Value.TermMeta.GetAll(parms);
            var oldSku = dbProductGroup.Where(w => w.value == group.Id + "-" + group.Number).FirstOrDefault();
            if (oldSku != null)
            {
                if (oldSku.term_id != null)
                {
                    var category = await WordpressService.Wc.Value.Category.Get(oldSku.term_id.Value);
                    var newCategory = new WooCommerceNET.WooCommerce.v3.ProductCategory()
                    {
                        id = category.id,
                    };
                    if (syncProductGroupModel.pacc_product_category_name)
                    {
                        newCategory.name = group.Title;
                    }

                    await WordpressService.Wc.Value.Category.Update(oldSku.term_id.Value, newCategory);
                }
            }
            else
            {
                var productCategory = new WooCommerceNET.WooCommerce.v3.ProductCategory()
                {
                    slug = group.Title + group.Id + "-" + group.Number,
                };
                if (syncProductGroupModel.pacc_product_category_name)
                {
                    productCategory.name = group.Title;
                }
                productCategory = await WordpressService.Wc.Value.Category.Add(productCategory);
                var newTerm = new TermMeta() { key = "pacc_sku_group", term_id = productCategory.id, value = group.Id + "-" + group.Number };
                await WordpressService.WpApp.Value.TermMeta.Add(newTerm);
            }
            return Ok();
        }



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


        [HttpGet]
        [Route("product-image/update")]
        [Authorize]
        public async Task<IActionResult> Update_ProductImage(int productId)
        {
            if (!WordpressService.WpIsConnected) { return BadRequest(); }
            var syncProductModel = await WordpressService.WpApp.Value.Config.GetSyncProduct();
            var product = await CTX.Uow.Product.Value.STP_API_GetProduct(CTX.SessionUser.Credential, productId);

            var parms = new Dictionary<string, string>();
            parms.Add("sku", product.Id.ToString());
            var wpProducts = await WordpressService.Wc.Value.Product.GetAll(parms);
            var groupIds = new[] { product.GroupId1, product.GroupId2, product.GroupId3, product.GroupId4 };
            var groups = await WordpressService.WpApp.Value.TermMeta.GetAll(
                new Dictionary<string, string>() {
                    { "values", String.Join(",", groupIds.Where(w=>w!=null)) },
                    {"key","pacc_sku"}
                }
            );

            var newProduct = new WooCommerceNET.WooCommerce.v3.Product();
            var oldProduct = wpProducts.FirstOrDefault(a => a.sku == product.Id.ToString());
            if (oldProduct != null)
            {
                newProduct.id = oldProduct.id;
            }
            else
            {
                newProduct.sku = product.Id.ToString();
            }

            if (syncProductModel.pacc_product_name)
            {
                newProduct.name = product.Title;
            }
            if (syncProductModel.pacc_product_description)
            {
                newProduct.description = product.Comment;
            }
            if (syncProductModel.pacc_product_categories)
            {
                newProduct.categories = new List<WooCommerceNET.WooCommerce.v3.ProductCategoryLine>();
                foreach (var groupId in groupIds)
                {
                    if (groupId == null) { continue; }
                    var group = groups.FirstOrDefault(w => w.value == groupId.ToString());
                    if (group != null)
                    {
                        newProduct.categories.Add(new WooCommerceNET.WooCommerce.v3.ProductCategoryLine() { id = group.term_id });
                    }
                }
            }

            if (oldProduct != null)
            {
                await WordpressService.Wc.Value.Product.Update(newProduct.id.Value, newProduct);
            }
            else
            {
                await WordpressService.Wc.Value.Product.Add(newProduct);
            }
            return Ok("test");
        }

        [HttpGet]
        [Route("product-download-image/{id}/{number}/image.png")]
        public async Task<FileContentResult> DownloadImage(int id, int number)
        {
            var Images = await CTX.Uow.Product.Value.STP_API_GetProductImages(CTX.SessionUser.Credential, new int[] { id });
            Byte[] imageBytes = number == 1 ? Images[0].Image1 : Images[0].Image2;
            string mimeType = GetImageMimeType(imageBytes);
            string filename = $"image.{GetImageExtension(mimeType)}";
            Response.Headers.Append("Content-Disposition", $"inline; filename={filename}");
            return File(imageBytes, mimeType);
        }

        private string GetImageMimeType(byte[] imageBytes)
        {
            if (imageBytes.Length > 2 && imageBytes[0] == 0xFF && imageBytes[1] == 0xD8)
            {
                return "image/jpeg"; // JPEG
            }
            if (imageBytes.Length > 8 && imageBytes[0] == 0x89 && imageBytes[1] == 0x50 && imageBytes[2] == 0x4E && imageBytes[3] == 0x47 &&
                imageBytes[4] == 0x0D && imageBytes[5] == 0x0A && imageBytes[6] == 0x1A && imageBytes[7] == 0x0A)
            {
                return "image/png"; // PNG
            }
            if (imageBytes.Length > 6 && imageBytes[0] == 0x47 && imageBytes[1] == 0x49 && imageBytes[2] == 0x46 && imageBytes[3] == 0x38 &&
                (imageBytes[4] == 0x39 || imageBytes[4] == 0x37) && imageBytes[5] == 0x61)
            {
                return "image/gif"; // GIF
            }
            if (imageBytes.Length > 2 && imageBytes[0] == 0x42 && imageBytes[1] == 0x4D)
            {
                return "image/bmp"; // BMP
            }
            return "application/octet-stream"; // فایل باینری عمومی
        }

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


        [HttpPost]
        [Route("product/delete")]
        [Authorize]
        public async Task<IActionResult> Delete_Product([FromBody] DeleteProductRequest model)
        {
            if (!WordpressService.WpIsConnected) { return BadRequest(); }
            var result =await WordpressService.WpApp.Value.Update.ProductRemoveBatch(new string[] { model.ProductId.ToString() });
            return Ok();
        }

        [HttpPost]
        [Route("product/update")]
        [Authorize]
        public async Task<IActionResult> Update_Product([FromBody] UpdateProductRequest model)
        {
            if (!WordpressService.WpIsConnected) { return BadRequest(); }
            var warehouse = await WordpressService.WpApp.Value.Config.GetWarehouse();
            if (warehouse.pacc_warehouse == null) { return BadRequest(); }



            var syncProductModel = await WordpressService.WpApp.Value.Config.GetSyncProduct();


            var product = await CTX.Uow.Product.Value.STP_API_GetProduct(CTX.SessionUser.Credential, model.ProductId);
            if (product == null) { return NotFound(); }



            var parms = new Dictionary<string, string>();
            parms.Add("sku", product.Id.ToString());
            var wpProducts = await WordpressService.Wc.Value.Product.GetAll(parms);

            var groups = await WordpressService.WpApp.Value.TermMeta.GetAll(
                new Dictionary<string, string>() {
                    { "values", String.Join(",", new [] { product.GroupId1,product.GroupId2,product.GroupId3,product.GroupId4}.Where(w=>w!=null)) },
                    {"key","pacc_sku_group"}
                }
            );

            var oldProduct = wpProducts.FirstOrDefault(a => a.sku == product.Id.ToString());
            if (oldProduct != null)
            {
                var newProduct = new WooCommerceNET.WooCommerce.v3.Product
                {
                    id = oldProduct.id,
                    manage_stock = true,
                };
                newProduct.meta_data = new List<WooCommerceNET.WooCommerce.v2.ProductMeta>() { new WooCommerceNET.WooCommerce.v2.ProductMeta() { key = "pacc_product_unit", value = product.FstUnit } };

                if (syncProductModel.pacc_product_name)
                {
                    newProduct.name = product.Title;
                }
                if (syncProductModel.pacc_product_description)
                {
                    newProduct.description = product.Comment;
                }
                if (syncProductModel.pacc_product_categories)
                {
                    newProduct.categories = new List<WooCommerceNET.WooCommerce.v3.ProductCategoryLine>();

                    if (product.GroupId1 != null)
                    {
                        var group = groups.FirstOrDefault(w => w.value == product.GroupId1.ToString() + "-1");
                        if (group != null)
                        {
                            newProduct.categories.Add(new WooCommerceNET.WooCommerce.v3.ProductCategoryLine() { id = group.term_id });
                        }
                    }
                    if (product.GroupId2 != null)
                    {
                        var group = groups.FirstOrDefault(w => w.value == product.GroupId2.ToString()+"-2");
                        if (group != null)
                        {
                            newProduct.categories.Add(new WooCommerceNET.WooCommerce.v3.ProductCategoryLine() { id = group.term_id });
                        }
                    }
                    if (product.GroupId3 != null)
                    {
                        var group = groups.FirstOrDefault(w => w.value == product.GroupId3.ToString()+"-3");
                        if (group != null)
                        {
                            newProduct.categories.Add(new WooCommerceNET.WooCommerce.v3.ProductCategoryLine() { id = group.term_id });
                        }
                    }
                    if (product.GroupId4 != null)
                    {
                        var group = groups.FirstOrDefault(w => w.value == product.GroupId4.ToString()+"-4");
                        if (group != null)
                        {
                            newProduct.categories.Add(new WooCommerceNET.WooCommerce.v3.ProductCategoryLine() { id = group.term_id });
                        }
                    }


                }

                oldProduct = await WordpressService.Wc.Value.Product.Update(newProduct.id.GetValueOrDefault(), newProduct);
            }
            else
            {
                var newProduct = new WooCommerceNET.WooCommerce.v3.Product
                {
                    sku = product.Id.ToString(),
                    manage_stock = true,
                    meta_data = new List<WooCommerceNET.WooCommerce.v2.ProductMeta>()
                    {
                        new WooCommerceNET.WooCommerce.v2.ProductMeta() { key = "pacc_product_unit", value = product.FstUnit }
                    },
                };
                if (syncProductModel.pacc_product_name)
                {
                    newProduct.name = product.Title;
                }
                if (syncProductModel.pacc_product_description)
                {
                    newProduct.description = product.Comment;
                }
                if (syncProductModel.pacc_product_categories)
                {
                    newProduct.categories = new List<WooCommerceNET.WooCommerce.v3.ProductCategoryLine>();
                    if (product.GroupId1 != null)
                    {
                        var group = groups.FirstOrDefault(w => w.value == product.GroupId1.ToString() + "-1");
                        if (group != null)
                        {
                            newProduct.categories.Add(new WooCommerceNET.WooCommerce.v3.ProductCategoryLine() { id = group.term_id });
                        }
                    }
                    if (product.GroupId2 != null)
                    {
                        var group = groups.FirstOrDefault(w => w.value == product.GroupId2.ToString() + "-2");
                        if (group != null)
                        {
                            newProduct.categories.Add(new WooCommerceNET.WooCommerce.v3.ProductCategoryLine() { id = group.term_id });
                        }
                    }
                    if (product.GroupId3 != null)
                    {
                        var group = groups.FirstOrDefault(w => w.value == product.GroupId3.ToString() + "-3");
                        if (group != null)
                        {
                            newProduct.categories.Add(new WooCommerceNET.WooCommerce.v3.ProductCategoryLine() { id = group.term_id });
                        }
                    }
                    if (product.GroupId4 != null)
                    {
                        var group = groups.FirstOrDefault(w => w.value == product.GroupId4.ToString() + "-4");
                        if (group != null)
                        {
                            newProduct.categories.Add(new WooCommerceNET.WooCommerce.v3.ProductCategoryLine() { id = group.term_id });
                        }
                    }
                }
                oldProduct = await WordpressService.Wc.Value.Product.Add(newProduct);
            }


            var variations = await CTX.Uow.Product.Value.STP_API_WP_SelectProductsRemain(CTX.SessionUser.Credential, warehouse.pacc_warehouse.Value, model.ProductId, 1);
            var priceConfig = await WordpressService.WpApp.Value.Config.GetPriceConfig();

            var newParent = new WooCommerceNET.WooCommerce.v3.Product
            {
                manage_stock = true,
                id = oldProduct.id
            };

            var productsVariations = variations.Where(w => w.ProductId.ToString() == oldProduct.sku);
            if (productsVariations.Count() > 0)
            {
                var productSizes = new Lazy<List<ProductSize>>(() => { return CTX.Uow.Product.Value.STP_API_SelectProductSizes(CTX.SessionUser.Credential).Result; });
                var productColors = new Lazy<List<ProductColor>>(() => { return CTX.Uow.Product.Value.STP_API_SelectProductColors(CTX.SessionUser.Credential).Result; });
                Lazy<List<WooCommerceNET.WooCommerce.v3.Variation>> variationsWP = new Lazy<List<WooCommerceNET.WooCommerce.v3.Variation>>(() => { return WordpressService.Wc.Value.Product.Variations.GetAll(oldProduct.id).Result; });

                foreach (var productVariation in productsVariations)
                {
                    var vA = productVariation;
                    if (vA.Size == null && vA.Color == null)
                    {
                        newParent.stock_quantity = vA.Quantity == null ? null : (int)vA.Quantity;
                        continue;
                    }
                    newParent.type = "variable";
                    string sku = "";
                    if (vA.Size != null && vA.Color != null)
                    {
                        sku = oldProduct.sku + "-c" + vA.Color + "-s" + vA.Size;
                    }
                    else if (vA.Size != null)
                    {
                        sku = oldProduct.sku + "-s" + vA.Size;
                    }
                    else if (vA.Color != null)
                    {
                        sku = oldProduct.sku + "-c" + vA.Color;
                    }

                    var updateVariation = new WooCommerceNET.WooCommerce.v3.Variation()
                    {
                        stock_quantity = vA.Quantity == null ? null : (int)vA.Quantity,
                        manage_stock = true,
                    };
                    switch (priceConfig.pacc_regular_price)
                    {
                        case "SalePrice1": updateVariation.regular_price = product.SalePrice1; break;
                        case "SalePrice2": updateVariation.regular_price = product.SalePrice2; break;
                        case "SalePrice3": updateVariation.regular_price = product.SalePrice3; break;
                        case "SalePrice4": updateVariation.regular_price = product.SalePrice4; break;
                        case "SalePrice5": updateVariation.regular_price = product.SalePrice5; break;
                        case "UserPrice": updateVariation.regular_price = product.UserPrice; break;
                        default: updateVariation.regular_price = product.UserPrice; break;
                    }
                    switch (priceConfig.pacc_sale_price)
                    {
                        case "SalePrice1": updateVariation.sale_price = product.SalePrice1; break;
                        case "SalePrice2": updateVariation.sale_price = product.SalePrice2; break;
                        case "SalePrice3": updateVariation.sale_price = product.SalePrice3; break;
                        case "SalePrice4": updateVariation.sale_price = product.SalePrice4; break;
                        case "SalePrice5": updateVariation.sale_price = product.SalePrice5; break;
                        case "UserPrice": updateVariation.sale_price = product.UserPrice; break;
                        default: updateVariation.sale_price = product.UserPrice; break;
                    }
                    var wpVariation = variationsWP.Value.FirstOrDefault(w => w.sku == sku);
                    if (wpVariation == null)
                    {
                        updateVariation.sku = sku;
                        updateVariation.attributes = new List<WooCommerceNET.WooCommerce.v3.VariationAttribute>();
                        if (vA.Size != null)
                        {
                            var size = productSizes.Value.FirstOrDefault(w => w.Id == vA.Size && w.Id == vA.Size);
                            updateVariation.attributes.Add(new WooCommerceNET.WooCommerce.v3.VariationAttribute() { name = "سایز", option = size.Title });
                        }
                        if (vA.Color != null)
                        {
                            var color = productColors.Value.FirstOrDefault(w => w.Id == vA.Color);
                            updateVariation.attributes.Add(new WooCommerceNET.WooCommerce.v3.VariationAttribute() { name = "رنگ", option = color.Title });
                        }
                        await WordpressService.Wc.Value.Product.Variations.Add(updateVariation, oldProduct.id.GetValueOrDefault());
                    }
                    else
                    {
                        await WordpressService.Wc.Value.Product.Variations.Update(wpVariation.id.GetValueOrDefault(), updateVariation, oldProduct.id.GetValueOrDefault());
                    }

                }
            }
            else
            {
                switch (priceConfig.pacc_regular_price)
                {
                    case "SalePrice1": newParent.regular_price = product.SalePrice1; break;
                    case "SalePrice2": newParent.regular_price = product.SalePrice2; break;
                    case "SalePrice3": newParent.regular_price = product.SalePrice3; break;
                    case "SalePrice4": newParent.regular_price = product.SalePrice4; break;
                    case "SalePrice5": newParent.regular_price = product.SalePrice5; break;
                    case "UserPrice": newParent.regular_price = product.UserPrice; break;
                    default: newParent.regular_price = product.UserPrice; break;
                }
                switch (priceConfig.pacc_sale_price)
                {
                    case "SalePrice1": newParent.sale_price = product.SalePrice1; break;
                    case "SalePrice2": newParent.sale_price = product.SalePrice2; break;
                    case "SalePrice3": newParent.sale_price = product.SalePrice3; break;
                    case "SalePrice4": newParent.sale_price = product.SalePrice4; break;
                    case "SalePrice5": newParent.sale_price = product.SalePrice5; break;
                    case "UserPrice": newParent.sale_price = product.UserPrice; break;
                    default: newParent.sale_price = product.UserPrice; break;
                }
            }

            await WordpressService.Wc.Value.Product.Update(newParent.id.GetValueOrDefault(), newParent);
            return Ok("test");
        }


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


        [HttpPost]
        [Route("update-variation")]
        [Authorize]
        public async Task<IActionResult> Update_Variation([FromBody] UpdateVariationRequest model)
        {
            if (!WordpressService.WpIsConnected) { return BadRequest(); }

            var newParm = new Dictionary<string, string>();
            newParm.Add("sku", model.ProductId.ToString());
            var products = await WordpressService.Wc.Value.Product.GetAll(newParm);

            var productSizes = new Lazy<List<ProductSize>>(() => { return CTX.Uow.Product.Value.STP_API_SelectProductSizes(CTX.SessionUser.Credential).Result; });
            var productColors = new Lazy<List<ProductColor>>(() => { return CTX.Uow.Product.Value.STP_API_SelectProductColors(CTX.SessionUser.Credential).Result; });

            foreach (var product in products)
            {
                var parentProduct = new WooCommerceNET.WooCommerce.v3.Product()
                {
                    id = product.id,
                };

                Lazy<List<WooCommerceNET.WooCommerce.v3.Variation>> variations = new Lazy<List<WooCommerceNET.WooCommerce.v3.Variation>>(() => { return WordpressService.Wc.Value.Product.Variations.GetAll(product.id).Result; });

                if ((model.Size != null && model.Size != 0) || (model.Color != null && model.Color != 0))
                {
                    parentProduct.type = "variable";
                    parentProduct.manage_stock = true;

                    string sku = "";
                    if (model.Size != null && model.Size != 0 && model.Color != null && model.Color != 0)
                    {
                        sku = product.sku + "-s" + model.Size + "-c" + model.Color;
                    }
                    else if (model.Size != null && model.Size != 0)
                    {
                        sku = product.sku + "-s" + model.Size;
                    }
                    else if (model.Color != null && model.Color != 0)
                    {
                        sku = product.sku + "-c" + model.Color;
                    }
                    var updatePerson_Hook = variations.Value.FirstOrDefault(w => w.sku == sku);
                    if (updatePerson_Hook == null)
                    {
                        var variation = new WooCommerceNET.WooCommerce.v3.Variation()
                        {
                            sku = sku,
                            stock_quantity = model.Quantity,
                            manage_stock = true,
                            attributes = new List<WooCommerceNET.WooCommerce.v3.VariationAttribute>()
                        };
                        if (model.Size != null)
                        {
                            var size = productSizes.Value.FirstOrDefault(w => model.Size != null && w.Id == model.Size && w.Id == model.Size);
                            variation.attributes.Add(new WooCommerceNET.WooCommerce.v3.VariationAttribute() { name = "سایز", option = size.Title });
                        }
                        if (model.Color != null)
                        {
                            var color = productColors.Value.FirstOrDefault(w => model.Color != null && w.Id == model.Color);
                            variation.attributes.Add(new WooCommerceNET.WooCommerce.v3.VariationAttribute() { name = "رنگ", option = color.Title });
                        }
                        await WordpressService.Wc.Value.Product.Variations.Add(variation, product.id.Value);
                    }
                    else
                    {
                        await WordpressService.Wc.Value.Product.Variations.Update(
                            updatePerson_Hook.id.Value,
                            new Variation { stock_quantity = model.Quantity, manage_stock = true },
                            product.id.Value);
                    }
                }
                else
                {
                    parentProduct.manage_stock = true;
                    parentProduct.stock_quantity = model.Quantity;
                    await WordpressService.Wc.Value.Product.Update(parentProduct.id.Value, parentProduct);
                }
            }
            return Ok();
        }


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

        [HttpPost]
        [Route("add-order")]
        [Authorize]
        public async Task<IActionResult> AddOrder([FromBody]AddOrderRequest order)
        {
            if (!WordpressService.WpIsConnected) { return BadRequest(); }
            await CTX.TaskQueue.QueueBackgroundWorkItemAsync(WordpressService.AddOrderTask, (order, CTX.SessionUser.Credential));
            return Ok();
        }

        [HttpGet]
        [Route("add-order/{orderId}")]
        [Authorize]
        public async Task<IActionResult> Add_Order(ulong orderId)
        {
            await CTX.TaskQueue.QueueBackgroundWorkItemAsync(WordpressService.AddOrder, (orderId, CTX.SessionUser.Credential));
            return Ok(new { running = true, message = WordpressService.Import_Product_Message });
        }


        [HttpPost]
        [Route("stock-check")]
        [Authorize]
        public async Task<IActionResult> CheckStock([FromBody] ProductStockRequest request)
        {
            try
            {
                if (request?.Products == null || !request.Products.Any())
                {
                    return BadRequest("Invalid request.");
                }

                var productVariationTypes = new List<ProductVariationType>();
                foreach (var product in request.Products)
                {
                    var productId = WordpressService.getIdFormProductSku(product.ProductSku);
                    if (product.VariationId == 0)
                    {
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

                var productVariations = await CTX.Uow.Product.Value.STP_API_GetAvailableProducts(CTX.SessionUser.Credential, request.WarehouseId, productVariationTypes);
                // Identify products with insufficient inventory
                var lackInventoryVariations = new List<ProductVariation>();
                foreach (var product in request.Products)
                {
                    var productId = WordpressService.getIdFormProductSku(product.ProductSku);
                    if (product.VariationId == 0)
                    {
                        var productVariation = productVariations.FirstOrDefault(w => w.ProductId == productId.Value && !w.Color.HasValue && !w.Size.HasValue);
                        if (productVariation != null && !(productVariation.Quantity < product.Quantity)){ continue; }
                        lackInventoryVariations.Add(new ProductVariation { ProductId = product.ProductId, Quantity = productVariation?.Quantity??0 });
                    }
                    else
                    {
                        var productSize = WordpressService.getSizeFormProductSku(product.ProductSku);
                        var productColor = WordpressService.getColorFormProductSku(product.ProductSku);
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
  
                CTX.Logger.Log(System.Reflection.MethodBase.GetCurrentMethod()?.Name ?? "", ex.ToString());
                return BadRequest();
            }

        }
         

        [HttpPost]
        [Route("dashboard")]
        [Authorize]
        public async Task<IActionResult> Dashboard([FromBody] DashboardRequest request) { 
            var Result = await CTX.Uow.Extra.Value.STP_API_WP_Dashboard_SelectData(CTX.SessionUser.Credential, request.AccountId);
            return Ok(Result);
        }


        [HttpGet]
        [Route("SelectProductsForRemove")]
        public async Task<IActionResult> SelectProductsForRemove()
        {
            if (!WordpressService.WpIsConnected) { return BadRequest(); }
            while (true)
            {
                try
                {
                    var ProductsId = await WordpressService.WpApp.Value.Extra.GetProductListId();

                    var items = await CTX.Uow.Product.Value.STP_API_WP_SelectProductsForRemove(CTX.SessionUser.Credential, ProductsId.Select(s => s.AccountingId).ToArray());
                    await CTX.Uow.Setting.Value.STP_API_SetSettings(CTX.SessionUser.Credential, "WP_LastProductDeleteSync", "0");
                    var settings = await CTX.Uow.Setting.Value.STP_API_GetSettings(CTX.SessionUser.Credential, "WP_LastProductDeleteSync");
                    var i = settings.Count > 0 ? int.Parse(settings[0].Value) : 0;
                    int batchCount = 1000;
                    while (true)
                    {
                        var c = items.Skip(i * batchCount).Take(batchCount);
                        if (c.Count() == 0)
                        {
                            break;
                        }
                        // Remove a batch of products
                        try
                        {
                            var d = await WordpressService.WpApp.Value.Update.ProductRemoveBatch(c.Select(s => s.ToString()).ToArray());
                            i = i + 1;
                            await CTX.Uow.Setting.Value.STP_API_SetSettings(CTX.SessionUser.Credential, "WP_LastProductDeleteSync", i.ToString());
                        }
                        catch { }
                    }
                    await CTX.Uow.Setting.Value.STP_API_SetSettings(CTX.SessionUser.Credential, "WP_LastProductDeleteSync", "0");
                    return Ok();
                }
                catch
                {
                    continue;
                }
            }
        }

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

        [HttpGet]
        [Route("send-orders-status")]
        [Authorize]
        public IActionResult Send_Orders_Status()
        {
            return Ok(new { running = WordpressService.Send_Orders_Running, message = WordpressService.Send_Orders_Message });
        }
    }
}
