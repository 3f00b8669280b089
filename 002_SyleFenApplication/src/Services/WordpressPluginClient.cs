using RestSharp;
using RestSharp.Authenticators;
using SyleFen.Application.Models.Wp;

namespace SyleFen.Application.Services;

/// <summary>
/// The shop plugin's own REST routes under {WordpressApiUrl}/wp-json/pacc/v1/, with the stored API
/// user and secret as HTTP Basic credentials. An answer outside 2xx throws.
/// </summary>
public class WordpressPluginClient
{
    public WordpressPluginClient(string wordpressApiUrl, string user, string secret)
    {
        var client = new RestClient(new RestClientOptions(wordpressApiUrl.TrimEnd('/') + "/wp-json/pacc/v1/")
        {
            Authenticator = new HttpBasicAuthenticator(user, secret)
        });
        Config = new WpConfigRoutes(client);
        UserMeta = new WpUserMetaRoutes(client);
        TermMeta = new WpTermMetaRoutes(client);
        Update = new WpUpdateRoutes(client);
        Extra = new WpExtraRoutes(client);
    }

    public WpConfigRoutes Config { get; }
    public WpUserMetaRoutes UserMeta { get; }
    public WpTermMetaRoutes TermMeta { get; }
    public WpUpdateRoutes Update { get; }
    public WpExtraRoutes Extra { get; }

    internal static async Task<T> Send<T>(RestClient client, string route, Method method, object? body = null,
        Dictionary<string, string>? parms = null)
    {
        var request = new RestRequest(route, method);
        foreach (var parm in parms ?? new())
        {
            request.AddQueryParameter(parm.Key, parm.Value);
        }
        if (body != null)
        {
            request.AddBody(body, ContentType.Json);
        }
        var response = await client.ExecuteAsync<T>(request);
        if (!response.IsSuccessful)
        {
            throw new HttpRequestException($"Shop plugin {method} {route} answered {(int)response.StatusCode}: {response.Content}",
                response.ErrorException, response.StatusCode);
        }
        return response.Data!;
    }
}

public class WpConfigRoutes(RestClient client)
{
    public Task<WpWarehouseConfig> GetWarehouse() => WordpressPluginClient.Send<WpWarehouseConfig>(client, "config/warehouse", Method.Get);
    public Task<WpGatewayConfig> GetGateway() => WordpressPluginClient.Send<WpGatewayConfig>(client, "config/gateway", Method.Get);
    public Task<WpSyncUserConfig> GetSyncUser() => WordpressPluginClient.Send<WpSyncUserConfig>(client, "config/sync-user", Method.Get);
    public Task<WpSyncProductGroupConfig> GetSyncProductGroup() => WordpressPluginClient.Send<WpSyncProductGroupConfig>(client, "config/sync-product-group", Method.Get);
    public Task<WpSyncProductConfig> GetSyncProduct() => WordpressPluginClient.Send<WpSyncProductConfig>(client, "config/sync-product", Method.Get);
    public Task<WpPriceConfig> GetPriceConfig() => WordpressPluginClient.Send<WpPriceConfig>(client, "config/price", Method.Get);
}

/// <summary>
/// GetAll filters: key (a meta key) and users (a comma list of accounting ids: the metas of the shop
/// users whose pacc_sku is one of them).
/// </summary>
public class WpUserMetaRoutes(RestClient client)
{
    public Task<List<UserMeta>> GetAll(Dictionary<string, string> parms) =>
        WordpressPluginClient.Send<List<UserMeta>>(client, "user-meta", Method.Get, null, parms);

    public Task<UserMeta> Add(UserMeta meta) => WordpressPluginClient.Send<UserMeta>(client, "user-meta", Method.Post, meta);

    public Task<UserMeta> Update(ulong id, UserMeta meta) =>
        WordpressPluginClient.Send<UserMeta>(client, "user-meta/" + id, Method.Put, meta);
}

/// <summary>
/// GetAll filters: key (a meta key) and values (a comma list; a value matches whole or by its part
/// before the first '-').
/// </summary>
public class WpTermMetaRoutes(RestClient client)
{
    public Task<List<TermMeta>> GetAll(Dictionary<string, string> parms) =>
        WordpressPluginClient.Send<List<TermMeta>>(client, "term-meta", Method.Get, null, parms);

    public Task<TermMeta> Add(TermMeta meta) => WordpressPluginClient.Send<TermMeta>(client, "term-meta", Method.Post, meta);
}

public class WpUpdateRoutes(RestClient client)
{
    /// <summary>
    /// Removes the shop products with these skus; answers how many were removed.
    /// </summary>
    public Task<int> ProductRemoveBatch(string[] skus) =>
        WordpressPluginClient.Send<int>(client, "products/remove-batch", Method.Post, new { skus });
}

public class WpExtraRoutes(RestClient client)
{
    /// <summary>
    /// The accounting id (the sku) of every shop product.
    /// </summary>
    public Task<List<WpProductId>> GetProductListId() =>
        WordpressPluginClient.Send<List<WpProductId>>(client, "products/ids", Method.Get);
}
