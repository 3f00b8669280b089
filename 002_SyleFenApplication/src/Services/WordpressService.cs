using System.Text.RegularExpressions;
using SyleFen.Application.Interfaces;
using SyleFen.Application.Models.Wp;
using SyleFen.DataLayer.Models;
using SyleFen.Infrastructure.Enumeration;
using WooCommerceNET;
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

    public static ValueTask ImportUsers(CancellationToken token, IAppContext ctx, CredentialModel credential) =>
        throw new NotImplementedException();

    public static ValueTask ImportProductGroup(CancellationToken token, IAppContext ctx, CredentialModel credential) =>
        throw new NotImplementedException();

    public static ValueTask ImportProductImage(CancellationToken token, IAppContext ctx, CredentialModel credential) =>
        throw new NotImplementedException();

    public static ValueTask ImportProduct(CancellationToken token, IAppContext ctx, CredentialModel credential) =>
        throw new NotImplementedException();

    public static ValueTask ImportColor(CancellationToken token, IAppContext ctx, CredentialModel credential) =>
        throw new NotImplementedException();

    public static ValueTask ImportSize(CancellationToken token, IAppContext ctx, CredentialModel credential) =>
        throw new NotImplementedException();

    public static ValueTask ImportVariation(CancellationToken token, IAppContext ctx, CredentialModel credential) =>
        throw new NotImplementedException();

    public static ValueTask ImportProduct_Price(CancellationToken token, IAppContext ctx, CredentialModel credential) =>
        throw new NotImplementedException();

    public static ValueTask SendOrders(CancellationToken token, IAppContext ctx, CredentialModel credential) =>
        throw new NotImplementedException();

    public static ValueTask AddOrderTask(CancellationToken token, IAppContext ctx, (AddOrderRequest order, CredentialModel credential) model) =>
        throw new NotImplementedException();

    public static ValueTask AddOrder(CancellationToken token, IAppContext ctx, (ulong orderId, CredentialModel credential) model) =>
        throw new NotImplementedException();
}
