using System.Text.RegularExpressions;
using Microsoft.AspNetCore.Mvc;
using Microsoft.IdentityModel.Tokens;
using SyleFen.Application.Interfaces;
using SyleFen.Application.Models;
using SyleFen.Application.Models.Wp;
using SyleFen.DataLayer.Models;
using SyleFen.Infrastructure.Enumeration;
using WooCommerceNET;
using WooCommerceNET.WooCommerce.v2;
using WooCommerceNET.WooCommerce.v3;

namespace SyleFen.Application.Services;

/// <summary>
/// The connected shop (one per server, set by Config from the settings that WpController.Login
/// stores) and the syncs between it and the accounting database.
/// </summary>
public static class WordpressService
{
    public static bool WpIsConnected { get; set; }
    public static string WordpressApiUrl { get; set; }
    public static Lazy<WordpressPluginClient> WpApp { get; set; }
    public static Lazy<WCObject> Wc { get; set; }
    /// <summary>
    /// The stored background user of the stored institute, that the timed syncs run as.
    /// </summary>
    public static CredentialModel BackgroundCredential { get; set; }

    public static bool Import_Users_Running { get; set; }
    public static string Import_Users_Message { get; set; }
    public static bool Import_ProductGroup_Running { get; set; }
    public static string Import_ProductGroup_Message { get; set; }
    public static bool Import_Product_Image_Running { get; set; }
    public static string Import_Product_Image_Message { get; set; }
    public static bool Import_Product_Running { get; set; }
    public static string Import_Product_Message { get; set; }
    public static bool Import_Color_Running { get; set; }
    public static string Import_Color_Message { get; set; }
    public static bool Import_Size_Running { get; set; }
    public static string Import_Size_Message { get; set; }
    public static bool Import_Variation_Running { get; set; }
    public static string Import_Variation_Message { get; set; }
    public static bool Import_Product_Price_Running { get; set; }
    public static string Import_Product_Price_Message { get; set; }
    public static bool Send_Orders_Running { get; set; }
    public static string Send_Orders_Message { get; set; }

    /// <summary>
    /// Reads the shop's address and keys from the settings of the stored institute. The shop counts
    /// as connected when the address and the WooCommerce keys are all present; a failed read is
    /// logged and leaves it disconnected.
    /// </summary>
    public static void Config(IAppContext ctx)
    {
        try
        {
            var settings = ctx.Uow.Setting.Value;
            var credential = new CredentialModel { ApplicationType = ApplicationType.Wordpress, UserType = UserType.Person };
            string Get(string key) => settings.STP_API_GetSetting(credential, key).GetAwaiter().GetResult()?.Value;
            credential.InstituteKey = Get("WoocommerceInstituteKey");
            _ = int.TryParse(Get("Background_UserId"), out var userId);
            credential.UserId = userId;
            BackgroundCredential = credential;

            var url = Get("WordpressApiUrl");
            var consumerKey = Get("WoocommerceApiConsumerKey");
            var consumerSecret = Get("WoocommerceApiConsumerSecret");
            var apiUser = Get("WordpressApiUser");
            var apiSecret = Get("WordpressApiSecret");

            WordpressApiUrl = url;
            WpApp = new Lazy<WordpressPluginClient>(() => new WordpressPluginClient(url, apiUser, apiSecret));
            Wc = new Lazy<WCObject>(() => new WCObject(new RestAPI(url.TrimEnd('/') + "/wp-json/wc/v3/", consumerKey, consumerSecret)));
            WpIsConnected = !string.IsNullOrEmpty(url) && !string.IsNullOrEmpty(consumerKey) && !string.IsNullOrEmpty(consumerSecret);
        }
        catch (Exception ex)
        {
            WpIsConnected = false;
            try
            {
                ctx.Logger.Log(ex.ToString(), "WordpressService.Config");
            }
            catch
            {
                Console.Error.WriteLine("WordpressService.Config: " + ex);
            }
        }
    }

    // Product sku "{id}"; variation skus "{id}-s{size}", "{id}-c{color}" and both, in either order.
    private static readonly Regex SkuPattern = new(@"^(?<id>\d+)(-s(?<s>\d+)(-c(?<c>\d+))?|-c(?<c>\d+)(-s(?<s>\d+))?)?$");

    public static int? getIdFormProductSku(string sku) => SkuPart(sku, "id");

    public static int? getSizeFormProductSku(string sku) => SkuPart(sku, "s");

    public static int? getColorFormProductSku(string sku) => SkuPart(sku, "c");

    private static int? SkuPart(string sku, string part)
    {
        var match = SkuPattern.Match(sku ?? "");
        return match.Success && int.TryParse(match.Groups[part].Value, out var value) ? value : null;
    }

    /// <summary>
    /// The work of the per-item shop route, shared with its import.
    /// </summary>
    public static async Task<bool> UpdateUser(IAppContext CTX, UpdatePersonRequest model)
    {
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
                return false;
            }
            person.Mobile = person.Mobile.Trim().TrimStart('0');
            // Adjusted regex to include Unicode for Persian and Arabic numerals

            

            if (!Regex.Match(person.Mobile, "^[0۰]{0,1}[1-9۱۲۳۴۵۶۷۸۹]{1}[0-9۰۱۲۳۴۵۶۷۸۹]{9}$").Success)
            {
                return false;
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
            return true;
        }
        catch (Exception ex)
        {
            CTX.Logger.Log(ex.Message, "users/update");
            throw;
        }
    }

    /// <summary>
    /// The work of the per-item shop route, shared with its import.
    /// </summary>
    public static async Task UpdateProductGroup(IAppContext CTX, int groupId, int number)
    {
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
    }

    /// <summary>
    /// The work of the per-item shop route, shared with its import.
    /// </summary>
    public static async Task UpdateProductImage(IAppContext CTX, int productId)
    {
        var syncProductModel = await WordpressService.WpApp.Value.Config.GetSyncProduct();
        var product = await CTX.Uow.Product.Value.STP_API_GetProduct(CTX.SessionUser.Credential, productId);

        var parms = new Dictionary<string, string>();
        parms.Add("sku", product.Id.ToString());
        var wpProducts = await WordpressService.Wc.Value.Product.GetAll(parms);
        var groupIds = new[] { product.GroupId1, product.GroupId2, product.GroupId3, product.GroupId4 };
        var groups = await WordpressService.WpApp.Value.TermMeta.GetAll(
            new Dictionary<string, string>() {
                { "values", String.Join(",", groupIds.Where(w=>w!=null)) },
                {"key","pacc_sku_group"}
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
            newProduct.categories = CategoryLines(product, groups);
        }
        var images = (await CTX.Uow.Product.Value.STP_API_GetProductImages(CTX.SessionUser.Credential, new[] { productId })).FirstOrDefault();
        var apiAddress = CTX.AppSetting.Institutes.FirstOrDefault(w => w.Key == CTX.SessionUser.Credential.InstituteKey)?.ApiAddressFromDb;
        newProduct.images = new[] { images?.Image1, images?.Image2 }
            .Select((image, index) => image == null ? null : new WooCommerceNET.WooCommerce.v3.ProductImage { src = $"{apiAddress}/v1/wp/product-download-image/{productId}/{index + 1}/image.png" })
            .Where(w => w != null).ToList();

        if (oldProduct != null)
        {
            await WordpressService.Wc.Value.Product.Update(newProduct.id.Value, newProduct);
        }
        else
        {
            await WordpressService.Wc.Value.Product.Add(newProduct);
        }
    }

    /// <summary>
    /// The work of the per-item shop route, shared with its import.
    /// </summary>
    public static async Task<IActionResult> UpdateProduct(IAppContext CTX, UpdateProductRequest model)
    {
        var warehouse = await WordpressService.WpApp.Value.Config.GetWarehouse();
        if (warehouse.pacc_warehouse == null) { return new BadRequestResult(); }



        var syncProductModel = await WordpressService.WpApp.Value.Config.GetSyncProduct();


        var product = await CTX.Uow.Product.Value.STP_API_GetProduct(CTX.SessionUser.Credential, model.ProductId);
        if (product == null) { return new NotFoundResult(); }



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
                newProduct.categories = CategoryLines(product, groups);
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
                newProduct.categories = CategoryLines(product, groups);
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
                if (productVariation.Size == null && productVariation.Color == null)
                {
                    newParent.stock_quantity = productVariation.Quantity == null ? null : (int)productVariation.Quantity;
                    continue;
                }
                newParent.type = "variable";
                string sku = "";
                if (productVariation.Size != null && productVariation.Color != null)
                {
                    sku = oldProduct.sku + "-s" + productVariation.Size + "-c" + productVariation.Color;
                }
                else if (productVariation.Size != null)
                {
                    sku = oldProduct.sku + "-s" + productVariation.Size;
                }
                else if (productVariation.Color != null)
                {
                    sku = oldProduct.sku + "-c" + productVariation.Color;
                }

                var updateVariation = new WooCommerceNET.WooCommerce.v3.Variation()
                {
                    stock_quantity = productVariation.Quantity == null ? null : (int)productVariation.Quantity,
                    manage_stock = true,
                };
                updateVariation.regular_price = Price(priceConfig.pacc_regular_price, product);
                updateVariation.sale_price = Price(priceConfig.pacc_sale_price, product);
                var wpVariation = variationsWP.Value.FirstOrDefault(w => w.sku == sku);
                if (wpVariation == null)
                {
                    updateVariation.sku = sku;
                    updateVariation.attributes = new List<WooCommerceNET.WooCommerce.v3.VariationAttribute>();
                    if (productVariation.Size != null)
                    {
                        var size = productSizes.Value.FirstOrDefault(w => w.Id == productVariation.Size);
                        updateVariation.attributes.Add(new WooCommerceNET.WooCommerce.v3.VariationAttribute() { name = "سایز", option = size.Title });
                    }
                    if (productVariation.Color != null)
                    {
                        var color = productColors.Value.FirstOrDefault(w => w.Id == productVariation.Color);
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
            newParent.regular_price = Price(priceConfig.pacc_regular_price, product);
            newParent.sale_price = Price(priceConfig.pacc_sale_price, product);
        }

        await WordpressService.Wc.Value.Product.Update(newParent.id.GetValueOrDefault(), newParent);
        return new OkObjectResult("test");
    }

    /// <summary>
    /// The work of the per-item shop route, shared with its import.
    /// </summary>
    public static async Task UpdateVariation(IAppContext CTX, UpdateVariationRequest model)
    {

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
                var wpVariation = variations.Value.FirstOrDefault(w => w.sku == sku);
                if (wpVariation == null)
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
                        var size = productSizes.Value.FirstOrDefault(w => model.Size != null && w.Id == model.Size);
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
                        wpVariation.id.Value,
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
    }

    /// <summary>
    /// Runs one import over its rows, telling its progress and end through its message; a failing
    /// row is logged and the next one still runs.
    /// </summary>
    private static async ValueTask Import<T>(IAppContext ctx, string name, Action<bool> running, Action<string> message,
        Func<Task<List<T>>> rows, Func<T, Task> each)
    {
        running(true);
        try
        {
            var list = await rows();
            for (var i = 0; i < list.Count; i++)
            {
                message($"در حال انجام: {i + 1} از {list.Count}");
                try
                {
                    await each(list[i]);
                }
                catch (Exception ex)
                {
                    ctx.Logger.Log(ex.Message, name);
                }
            }
            message("پایان یافت.");
        }
        catch (Exception ex)
        {
            message("خطا: " + ex.Message);
            ctx.Logger.Log(ex.ToString(), name);
        }
        finally
        {
            running(false);
        }
    }

    public static ValueTask ImportUsers(CancellationToken token, IAppContext ctx, CredentialModel credential) =>
        Import(ctx, nameof(ImportUsers), v => Import_Users_Running = v, m => Import_Users_Message = m,
            () => ctx.Uow.Person.Value.STP_API_WP_SelectPersons(credential),
            person => UpdateUser(ctx, new UpdatePersonRequest { PersonId = person.AccountId }));

    public static ValueTask ImportProductGroup(CancellationToken token, IAppContext ctx, CredentialModel credential) =>
        Import(ctx, nameof(ImportProductGroup), v => Import_ProductGroup_Running = v, m => Import_ProductGroup_Message = m,
            () => ctx.Uow.Product.Value.STP_API_SelectProductGroups(credential),
            group => UpdateProductGroup(ctx, group.Id, group.Number));

    public static ValueTask ImportProductImage(CancellationToken token, IAppContext ctx, CredentialModel credential) =>
        Import(ctx, nameof(ImportProductImage), v => Import_Product_Image_Running = v, m => Import_Product_Image_Message = m,
            async () => (await ctx.Uow.Product.Value.STP_API_SelectProductHaveImage(credential))
                .Where(w => w.ExistImage1 || w.ExistImage2).ToList(),
            image => UpdateProductImage(ctx, image.Id));

    public static ValueTask ImportProduct(CancellationToken token, IAppContext ctx, CredentialModel credential) =>
        Import(ctx, nameof(ImportProduct), v => Import_Product_Running = v, m => Import_Product_Message = m,
            () => AllProducts(ctx, credential),
            product => UpdateProduct(ctx, new UpdateProductRequest { ProductId = product.Id }));

    public static ValueTask ImportColor(CancellationToken token, IAppContext ctx, CredentialModel credential) =>
        Import(ctx, nameof(ImportColor), v => Import_Color_Running = v, m => Import_Color_Message = m,
            async () => (await ctx.Uow.Product.Value.STP_API_SelectColors(credential)).Select(s => s.Title).ToList(),
            title => AddAttributeTerm("رنگ", title));

    public static ValueTask ImportSize(CancellationToken token, IAppContext ctx, CredentialModel credential) =>
        Import(ctx, nameof(ImportSize), v => Import_Size_Running = v, m => Import_Size_Message = m,
            async () => (await ctx.Uow.Product.Value.STP_API_SelectSizes(credential)).Select(s => s.Title).ToList(),
            title => AddAttributeTerm("سایز", title));

    public static ValueTask ImportVariation(CancellationToken token, IAppContext ctx, CredentialModel credential)
    {
        var warehouse = 0;
        return Import(ctx, nameof(ImportVariation), v => Import_Variation_Running = v, m => Import_Variation_Message = m,
            async () =>
            {
                warehouse = (await WpApp.Value.Config.GetWarehouse()).pacc_warehouse.Value;
                return await AllProducts(ctx, credential);
            },
            async product =>
            {
                foreach (var remain in await ctx.Uow.Product.Value.STP_API_WP_SelectProductsRemain(credential, warehouse, product.Id, 1))
                {
                    await UpdateVariation(ctx, new UpdateVariationRequest
                    {
                        ProductId = remain.ProductId, Size = remain.Size, Color = remain.Color, Quantity = (int?)remain.Quantity
                    });
                }
            });
    }

    public static ValueTask ImportProduct_Price(CancellationToken token, IAppContext ctx, CredentialModel credential)
    {
        WpPriceConfig priceConfig = null!;
        return Import(ctx, nameof(ImportProduct_Price), v => Import_Product_Price_Running = v, m => Import_Product_Price_Message = m,
            async () =>
            {
                priceConfig = await WpApp.Value.Config.GetPriceConfig();
                return await AllProducts(ctx, credential);
            },
            async product =>
            {
                var regular = Price(priceConfig.pacc_regular_price, product);
                var sale = Price(priceConfig.pacc_sale_price, product);
                foreach (var wpProduct in await Wc.Value.Product.GetAll(new() { { "sku", product.Id.ToString() } }))
                {
                    if (wpProduct.type != "variable")
                    {
                        await Wc.Value.Product.Update(wpProduct.id.Value, new WooCommerceNET.WooCommerce.v3.Product { regular_price = regular, sale_price = sale });
                        continue;
                    }
                    foreach (var variation in await Wc.Value.Product.Variations.GetAll(wpProduct.id, new() { { "per_page", "100" } }))
                    {
                        await Wc.Value.Product.Variations.Update(variation.id.Value, new Variation { regular_price = regular, sale_price = sale }, wpProduct.id.Value);
                    }
                }
            });
    }

    /// <summary>
    /// The shop categories of the product's groups that the shop already holds; group n of the
    /// product is the term whose pacc_sku_group is "{groupId}-{n}".
    /// </summary>
    private static List<WooCommerceNET.WooCommerce.v3.ProductCategoryLine> CategoryLines(SyleFen.DataLayer.Models.Product product, List<TermMeta> groups)
    {
        var categories = new List<WooCommerceNET.WooCommerce.v3.ProductCategoryLine>();
        var groupIds = new[] { product.GroupId1, product.GroupId2, product.GroupId3, product.GroupId4 };
        for (var number = 1; number <= groupIds.Length; number++)
        {
            var groupId = groupIds[number - 1];
            if (groupId == null) { continue; }
            var group = groups.FirstOrDefault(w => w.value == groupId + "-" + number);
            if (group != null)
            {
                categories.Add(new WooCommerceNET.WooCommerce.v3.ProductCategoryLine() { id = group.term_id });
            }
        }
        return categories;
    }

    /// <summary>
    /// The accounting price that the plugin's price setting names.
    /// </summary>
    private static decimal Price(string field, SyleFen.DataLayer.Models.Product product) => field switch
    {
        "SalePrice1" => product.SalePrice1,
        "SalePrice2" => product.SalePrice2,
        "SalePrice3" => product.SalePrice3,
        "SalePrice4" => product.SalePrice4,
        "SalePrice5" => product.SalePrice5,
        _ => product.UserPrice
    };

    private static async Task<List<SyleFen.DataLayer.Models.Product>> AllProducts(IAppContext ctx, CredentialModel credential)
    {
        var products = new List<SyleFen.DataLayer.Models.Product>();
        for (var page = await ctx.Uow.Product.Value.STP_API_WP_SelectProducts(credential, 0, 100); page.Count > 0;
             page = await ctx.Uow.Product.Value.STP_API_WP_SelectProducts(credential, page[^1].Id, 100))
        {
            products.AddRange(page);
        }
        return products;
    }

    /// <summary>
    /// Adds the title to the shop attribute's terms, and the attribute itself when it is missing.
    /// </summary>
    private static async Task AddAttributeTerm(string attributeName, string title)
    {
        var attribute = (await Wc.Value.Attribute.GetAll()).FirstOrDefault(w => w.name == attributeName)
                        ?? await Wc.Value.Attribute.Add(new ProductAttribute { name = attributeName });
        var terms = await Wc.Value.Attribute.Terms.GetAll(attribute.id, new() { { "per_page", "100" } });
        if (terms.All(w => w.name != title))
        {
            await Wc.Value.Attribute.Terms.Add(new ProductAttributeTerm { name = title }, attribute.id.Value);
        }
    }

    /// <summary>
    /// Stores each paid or completed shop order that is not sent yet.
    /// </summary>
    public static ValueTask SendOrders(CancellationToken token, IAppContext ctx, CredentialModel credential) =>
        Import(ctx, nameof(SendOrders), v => Send_Orders_Running = v, m => Send_Orders_Message = m,
            async () => (await Wc.Value.Order.GetAll(new() { { "status", "processing,completed" }, { "per_page", "100" } }))
                .Where(w => w.meta_data?.Any(m => m.key == SentOrderKey) != true).ToList(),
            order => StoreOrder(ctx, ToOrderRequest(order)));

    public static async ValueTask AddOrderTask(CancellationToken token, IAppContext ctx, (AddOrderRequest order, CredentialModel credential) model)
    {
        await StoreOrder(ctx, model.order);
    }

    public static async ValueTask AddOrder(CancellationToken token, IAppContext ctx, (ulong orderId, CredentialModel credential) model)
    {
        await StoreOrder(ctx, ToOrderRequest(await Wc.Value.Order.Get(model.orderId)));
    }

    /// <summary>
    /// The shop order meta that holds the invoice an order was stored as.
    /// </summary>
    private const string SentOrderKey = "pacc_invoice_id";

    private static AddOrderRequest ToOrderRequest(Order order) => new()
    {
        OrderId = order.id.Value,
        CustomerId = order.customer_id,
        Paid = order.date_paid != null,
        TransactionId = order.transaction_id,
        PaymentMethod = order.payment_method,
        Total = order.total ?? 0,
        Items = order.line_items.Select(s => new AddOrderItem
        {
            ProductId = s.product_id ?? 0, VariationId = s.variation_id ?? 0, ProductSku = s.sku,
            Quantity = s.quantity ?? 0, Price = s.price ?? 0
        }).ToList()
    };

    /// <summary>
    /// Stores a shop order as a sale invoice of the customer that carries its pacc_sku, from the
    /// plugin's warehouse; a paid one also gets its payment as a document into the gateway's
    /// account, linked to the invoice. The order is then marked sent in the shop.
    /// </summary>
    private static async Task StoreOrder(IAppContext ctx, AddOrderRequest order)
    {
        var skus = await WpApp.Value.UserMeta.GetAll(new() { { "key", "pacc_sku" } });
        var customerId = int.Parse(skus.First(w => w.user_id == order.CustomerId).value);
        var warehouse = (await WpApp.Value.Config.GetWarehouse()).pacc_warehouse;
        var comment = "سفارش فروشگاه " + order.OrderId;
        var invoice = await ctx.InvoiceService.Insert(new InsertInvoiceModel
        {
            LocalId = (int)order.OrderId,
            CustomerId = customerId,
            InvoiceType = InvoiceType.Sell,
            InvoiceDate = DateTime.Now,
            RegisterDateTime = DateTime.Now,
            Comment = comment,
            Items = order.Items.Select((item, index) => new InsertInvoiceItemModel
            {
                LocalId = index + 1,
                RowNumber = index + 1,
                ProductId = getIdFormProductSku(item.ProductSku).Value,
                Size = getSizeFormProductSku(item.ProductSku),
                Color = getColorFormProductSku(item.ProductSku),
                Price = item.Price,
                Count = item.Quantity,
                Quantity = item.Quantity,
                UnitRate = 1,
                Warehouse = warehouse
            }).ToList()
        });
        if (order.Paid)
        {
            var document = await ctx.DocumentService.Insert(new InsertDocumentModel
            {
                LocalId = (int)order.OrderId,
                DocumentDate = DateTime.Now,
                RegisterDateTime = DateTime.Now,
                Comment = comment,
                Items =
                {
                    new InsertDocumentItemModel
                    {
                        LocalId = 1,
                        AmountIn = order.Total,
                        SrcAccountId = customerId,
                        DesAccountId = (await WpApp.Value.Config.GetGateway()).pacc_gateway.Value,
                        Comment = comment,
                        Bank = new DocumentItemBankModel
                        {
                            State = 1,
                            RefNum = order.TransactionId ?? "",
                            ResNum = order.OrderId.ToString(),
                            TerminalId = order.PaymentMethod ?? ""
                        }
                    }
                }
            });
            await ctx.InvoiceService.UpdateDocumentItemId(invoice.InvoiceId, document.Items[0].Id);
        }
        await Wc.Value.Order.Update(order.OrderId, new Order
        {
            meta_data = new() { new ProductMeta { key = SentOrderKey, value = invoice.InvoiceId.ToString() } }
        });
    }
}
