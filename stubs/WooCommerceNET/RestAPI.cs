// Part of the stand-in for the WooCommerceNET package (NuGet does not serve it here), written from its callers.
using System.Net.Http.Headers;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace WooCommerceNET;

/// <summary>
/// Talks JSON to a WooCommerce REST API base (e.g. https://shop/wp-json/wc/v3/) with the consumer
/// key and secret as HTTP Basic credentials. Null fields are left out of request bodies.
/// </summary>
public class RestAPI
{
    private static readonly JsonSerializerOptions JsonOptions = new()
    {
        DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull
    };

    private readonly HttpClient _client;

    public RestAPI(string url, string key, string secret)
    {
        _client = new HttpClient { BaseAddress = new Uri(url.TrimEnd('/') + "/") };
        _client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic",
            Convert.ToBase64String(Encoding.UTF8.GetBytes(key + ":" + secret)));
    }

    /// <summary>
    /// Throws WooCommerceException for an answer outside 2xx.
    /// </summary>
    internal async Task<T> SendAsync<T>(HttpMethod method, string resource, object? body = null,
        Dictionary<string, string>? parms = null)
    {
        if (parms != null && parms.Count > 0)
        {
            resource += "?" + string.Join("&", parms.Select(p => Uri.EscapeDataString(p.Key) + "=" + Uri.EscapeDataString(p.Value ?? "")));
        }
        using var request = new HttpRequestMessage(method, resource);
        if (body != null)
        {
            request.Content = new StringContent(JsonSerializer.Serialize(body, body.GetType(), JsonOptions), Encoding.UTF8, "application/json");
        }
        using var response = await _client.SendAsync(request);
        var text = await response.Content.ReadAsStringAsync();
        if (!response.IsSuccessStatusCode)
        {
            throw new WooCommerceException((int)response.StatusCode, text);
        }
        return JsonSerializer.Deserialize<T>(text, JsonOptions)!;
    }
}

public class WooCommerceException(int statusCode, string body)
    : Exception("WooCommerce answered " + statusCode + ": " + body)
{
    public int StatusCode { get; } = statusCode;
    public string Body { get; } = body;
}
