// Stand-in for the WordPress shop with WooCommerce and the shop's plugin, held in memory.
//
// WooCommerce REST API v3 under /wp-json/wc/v3/, HTTP Basic with ConsumerKey / ConsumerSecret:
//   products (filter sku: a comma list), products/{id}/variations, products/categories,
//   products/attributes, products/attributes/{id}/terms, customers (filter email),
//   orders (filters status: a comma list or "any", and customer).
//   GET lists take page and per_page (default 10, at most 100) and come in id order; GET {id} one.
//   POST creates; PUT {id} merges the fields sent (non-null; nested objects field by field;
//   meta_data entries by id, else by key) into the stored item; both answer the stored item.
//   Skus are unique over products and variations, customer emails and usernames over customers.
//   An order POST/PUT fills its line items' sku, name, price and total from the products and its
//   total from the lines; set_paid makes a pending order "processing" with a date_paid.
// The plugin's routes under /wp-json/pacc/v1/, HTTP Basic with ApiUser / ApiSecret:
//   GET config/warehouse, config/gateway, config/sync-user, config/sync-product-group,
//   config/sync-product, config/price; POST config changes any of their values.
//   GET user-meta (filters key, and users: accounting ids, i.e. the metas of the users whose
//   pacc_sku is one of them), POST user-meta, PUT user-meta/{id};
//   GET term-meta (filters key, and values: a value matches whole or by its part before the first
//   '-'), POST term-meta; POST products/remove-batch {"skus": [...]} answers the count removed;
//   GET products/ids answers [{"AccountingId": n}] for the products whose sku is a number.
// Wrong credentials answer 401, unknown ids 404, invalid items 400. Ids are assigned incrementally.
using System.Globalization;
using System.Net;
using System.Text;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace ShopStub;

public class ShopServer(int port = 0) : IDisposable
{
    public const string ConsumerKey = "ck_shop_stub";
    public const string ConsumerSecret = "cs_shop_stub";
    public const string ApiUser = "pacc_api";
    public const string ApiSecret = "pacc_api_secret";

    private const string Wc = "/wp-json/wc/v3/";
    private const string Pacc = "/wp-json/pacc/v1/";

    private static readonly Dictionary<string, string[]> ConfigPages = new()
    {
        ["warehouse"] = ["pacc_warehouse"],
        ["gateway"] = ["pacc_gateway"],
        ["sync-user"] = ["pacc_user_first_name", "pacc_user_address"],
        ["sync-product-group"] = ["pacc_product_category_name"],
        ["sync-product"] = ["pacc_product_name", "pacc_product_description", "pacc_product_categories"],
        ["price"] = ["pacc_regular_price", "pacc_sale_price"],
    };

    private readonly object _lock = new();
    private readonly Dictionary<string, SortedDictionary<ulong, JsonObject>> _items = new();
    private readonly Dictionary<string, ulong> _lastIds = new();
    private readonly JsonObject _config = Obj("""
        {"pacc_warehouse":1,"pacc_gateway":4,"pacc_user_first_name":true,"pacc_user_address":true,
         "pacc_product_category_name":true,"pacc_product_name":true,"pacc_product_description":true,
         "pacc_product_categories":true,"pacc_regular_price":"SalePrice1","pacc_sale_price":"SalePrice2"}
        """);
    private WebApplication _app;

    public int Port { get; private set; } = port;
    public string Url => "http://127.0.0.1:" + Port;

    /// <summary>
    /// Returns once listening; port 0 takes a free port.
    /// </summary>
    public async Task Start()
    {
        var builder = WebApplication.CreateSlimBuilder();
        builder.Logging.ClearProviders();
        builder.WebHost.UseKestrel(k => k.Listen(IPAddress.Loopback, Port));
        _app = builder.Build();
        _app.Use(CheckCredentials);
        MapWooCommerce(_app);
        MapPlugin(_app);
        await _app.StartAsync();
        Port = new Uri(_app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>()!.Addresses.First()).Port;
    }

    public void Dispose()
    {
        _app?.StopAsync().GetAwaiter().GetResult();
        (_app as IDisposable)?.Dispose();
    }

    private static Task CheckCredentials(HttpContext http, Func<Task> next)
    {
        var path = http.Request.Path.Value ?? "";
        var expected = path.StartsWith(Wc) ? ConsumerKey + ":" + ConsumerSecret
            : path.StartsWith(Pacc) ? ApiUser + ":" + ApiSecret : null;
        var header = http.Request.Headers.Authorization.ToString();
        if (expected == null || header == "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(expected)))
        {
            return next();
        }
        return Error(401, "rest_cannot_view", "Sorry, you cannot list resources.").ExecuteAsync(http);
    }

    private void MapWooCommerce(WebApplication app)
    {
        MapResource(app, Wc + "products", true, _ => "products", """{"name":"","sku":"","type":"simple","status":"publish","manage_stock":false,"stock_quantity":null,"regular_price":"","sale_price":"","description":"","categories":[],"attributes":[],"images":[],"meta_data":[]}""",
            (q, p) => !q.ContainsKey("sku") || q["sku"].ToString().Split(',').Contains(Str(p["sku"])), UniqueSku);
        MapResource(app, Wc + "products/{parent:long}/variations", true, q => Parent("products", q, "variations"), """{"sku":"","manage_stock":false,"stock_quantity":null,"regular_price":"","sale_price":"","attributes":[],"meta_data":[]}""",
            null, UniqueSku);
        MapResource(app, Wc + "products/categories", true, _ => "categories", """{"name":"","slug":"","parent":0,"description":"","count":0}""",
            null, (c, _) => Named(c, ""));
        MapResource(app, Wc + "products/attributes", true, _ => "attributes", """{"name":"","slug":"","type":"select","order_by":"menu_order","has_archives":false}""",
            null, (a, _) => Named(a, "pa_"));
        MapResource(app, Wc + "products/attributes/{parent:long}/terms", true, q => Parent("attributes", q, "terms"), """{"name":"","slug":"","count":0}""",
            null, (t, _) => Named(t, ""));
        MapResource(app, Wc + "customers", true, _ => "customers", """{"email":"","username":"","first_name":"","last_name":"","role":"customer","billing":{},"shipping":{},"meta_data":[]}""",
            (q, c) => !q.ContainsKey("email") || q["email"] == Str(c["email"]), SaveCustomer);
        MapResource(app, Wc + "orders", true, _ => "orders", """{"status":"pending","customer_id":0,"date_created":null,"date_paid":null,"payment_method":"","transaction_id":"","total":"0.00","line_items":[],"meta_data":[]}""",
            (q, o) => (!q.ContainsKey("status") || q["status"] == "any" || q["status"].ToString().Split(',').Contains(Str(o["status"])))
                      && (!q.ContainsKey("customer") || q["customer"] == Str(o["customer_id"])), SaveOrder);
    }

    private void MapPlugin(WebApplication app)
    {
        app.MapGet(Pacc + "config/{page}", (string page) =>
        {
            if (!ConfigPages.TryGetValue(page, out var keys)) return Error(404, "rest_no_route", "No route was found.");
            lock (_lock) return Json(new JsonObject(keys.Select(k => KeyValuePair.Create(k, _config[k]?.DeepClone()))));
        });
        app.MapPost(Pacc + "config", async (HttpRequest request) =>
        {
            var body = await ReadBody(request);
            if (body == null) return Error(400, "rest_invalid_json", "Invalid JSON body.");
            lock (_lock)
            {
                Merge(_config, body);
                return Json(_config);
            }
        });
        MapResource(app, Pacc + "user-meta", false, _ => "user-meta", """{"user_id":0,"key":"","value":""}""", (q, m) =>
        {
            if (q.ContainsKey("key") && q["key"] != Str(m["key"])) return false;
            if (!q.ContainsKey("users")) return true;
            var accountingIds = q["users"].ToString().Split(',');
            return List("user-meta").Any(s => Str(s["key"]) == "pacc_sku" && accountingIds.Contains(Str(s["value"]))
                                             && Str(s["user_id"]) == Str(m["user_id"]));
        }, null);
        MapResource(app, Pacc + "term-meta", false, _ => "term-meta", """{"term_id":0,"key":"","value":""}""", (q, m) =>
        {
            var value = Str(m["value"]);
            return (!q.ContainsKey("key") || q["key"] == Str(m["key"]))
                   && (!q.ContainsKey("values") || q["values"].ToString().Split(',').Any(v => v == value || v == value.Split('-')[0]));
        }, null);
        app.MapPost(Pacc + "products/remove-batch", async (HttpRequest request) =>
        {
            var skus = (await ReadBody(request))?["skus"] as JsonArray;
            if (skus == null) return Error(400, "rest_missing_callback_param", "Missing parameter(s): skus");
            lock (_lock)
            {
                var removed = List("products").Where(p => skus.Any(s => Str(s) == Str(p["sku"]))).ToList();
                foreach (var product in removed)
                {
                    _items["products"].Remove(Id(product));
                    _items.Remove("variations/" + Id(product));
                }
                return Json(JsonValue.Create(removed.Count));
            }
        });
        app.MapGet(Pacc + "products/ids", () =>
        {
            lock (_lock)
            {
                return Json(new JsonArray(List("products").Where(p => int.TryParse(Str(p["sku"]), out _))
                    .Select(p => (JsonNode)new JsonObject { ["AccountingId"] = int.Parse(Str(p["sku"])) }).ToArray()));
            }
        });
    }

    /// <summary>
    /// GET list and POST on route, GET and PUT on route/{id}. collection names the store of the
    /// request (null: its parent is unknown); save checks and completes an item before it is stored
    /// and answers an error message, or null.
    /// </summary>
    private void MapResource(WebApplication app, string route, bool paged, Func<HttpRequest, string> collection, string defaults,
        Func<IQueryCollection, JsonObject, bool> filter, Func<JsonObject, bool, string> save)
    {
        app.MapGet(route, (HttpRequest request) =>
        {
            lock (_lock)
            {
                var name = collection(request);
                if (name == null) return NotFound();
                var items = List(name).Where(i => filter == null || filter(request.Query, i));
                if (paged)
                {
                    var page = int.TryParse(request.Query["page"], out var p) && p > 0 ? p : 1;
                    var perPage = int.TryParse(request.Query["per_page"], out var pp) && pp > 0 ? Math.Min(pp, 100) : 10;
                    items = items.Skip((page - 1) * perPage).Take(perPage);
                }
                return Json(new JsonArray(items.Select(i => i.DeepClone()).ToArray()));
            }
        });
        app.MapGet(route + "/{id:long}", (HttpRequest request, ulong id) =>
        {
            lock (_lock)
            {
                var name = collection(request);
                return name != null && Store(name).TryGetValue(id, out var item) ? Json(item) : NotFound();
            }
        });
        app.MapPost(route, async (HttpRequest request) =>
        {
            var body = await ReadBody(request);
            lock (_lock)
            {
                var name = collection(request);
                if (name == null) return NotFound();
                var item = Obj(defaults);
                item.Insert(0, "id", 0);
                return Save(name, item, body, true, save);
            }
        });
        app.MapPut(route + "/{id:long}", async (HttpRequest request, ulong id) =>
        {
            var body = await ReadBody(request);
            lock (_lock)
            {
                var name = collection(request);
                return name != null && Store(name).TryGetValue(id, out var item)
                    ? Save(name, (JsonObject)item.DeepClone(), body, false, save) : NotFound();
            }
        });
    }

    private IResult Save(string name, JsonObject item, JsonObject body, bool isNew, Func<JsonObject, bool, string> save)
    {
        if (body == null) return Error(400, "rest_invalid_json", "Invalid JSON body.");
        Merge(item, body);
        var error = save?.Invoke(item, isNew);
        if (error != null) return Error(400, "rest_invalid_param", error);
        // As in WordPress, variations are numbered with the products, attribute terms with the categories.
        if (isNew) item["id"] = NextId(name.StartsWith("variations/") ? "products" : name.StartsWith("terms/") ? "categories" : name);
        Store(name)[Id(item)] = item;
        return Json(item, isNew ? 201 : 200);
    }

    private string UniqueSku(JsonObject item, bool isNew)
    {
        var sku = Str(item["sku"]);
        var taken = sku != "" && _items.Where(c => c.Key == "products" || c.Key.StartsWith("variations/"))
            .SelectMany(c => c.Value.Values).Any(i => Str(i["sku"]) == sku && Id(i) != Id(item));
        return taken ? "Invalid or duplicated SKU." : null;
    }

    private static string Named(JsonObject item, string slugPrefix)
    {
        if (Str(item["name"]) == "") return "Missing parameter(s): name";
        if (Str(item["slug"]) == "") item["slug"] = slugPrefix + Str(item["name"]).ToLowerInvariant().Replace(' ', '-');
        return null;
    }

    private string SaveCustomer(JsonObject customer, bool isNew)
    {
        customer.Remove("password");
        var email = Str(customer["email"]);
        if (email == "") return "Missing parameter(s): email";
        if (Str(customer["username"]) == "") customer["username"] = email.Split('@')[0];
        var username = Str(customer["username"]);
        return List("customers").Any(c => Id(c) != Id(customer) && (Str(c["email"]) == email || Str(c["username"]) == username))
            ? "An account is already registered with your email address or username." : null;
    }

    private string SaveOrder(JsonObject order, bool isNew)
    {
        var now = DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss");
        if (isNew) order["date_created"] = now;
        if (Str(order["set_paid"]) == "true")
        {
            order["date_paid"] ??= now;
            if (Str(order["status"]) is "pending" or "on-hold") order["status"] = "processing";
        }
        order.Remove("set_paid");
        decimal total = 0;
        foreach (var line in (order["line_items"] as JsonArray)?.OfType<JsonObject>() ?? [])
        {
            var productId = ulong.TryParse(Str(line["product_id"]), out var pid) ? pid : 0;
            _ = ulong.TryParse(Str(line["variation_id"]), out var variationId);
            if (!Store("products").TryGetValue(productId, out var product)) return "Invalid product ID.";
            var sold = product;
            if (variationId != 0 && !Store("variations/" + productId).TryGetValue(variationId, out sold)) return "Invalid variation ID.";
            var price = Dec(sold["sale_price"]) ?? Dec(sold["regular_price"]) ?? Dec(line["price"]) ?? 0;
            var quantity = Dec(line["quantity"]) ?? 1;
            line["id"] ??= NextId("line_items");
            line["product_id"] = productId;
            line["variation_id"] = variationId;
            line["name"] = Str(product["name"]);
            line["sku"] = Str(sold["sku"]);
            line["quantity"] = quantity;
            line["price"] = price;
            line["total"] = (price * quantity).ToString("0.00", CultureInfo.InvariantCulture);
            total += price * quantity;
        }
        order["total"] = total.ToString("0.00", CultureInfo.InvariantCulture);
        return null;
    }

    /// <summary>
    /// Copies the non-null fields of source into target: nested objects field by field, meta_data
    /// entries by id, else by key.
    /// </summary>
    private void Merge(JsonObject target, JsonObject source)
    {
        foreach (var (key, value) in source.ToList())
        {
            if (value == null || key == "id") continue;
            if (key == "meta_data" && value is JsonArray metas && target[key] is JsonArray stored)
            {
                foreach (var meta in metas.OfType<JsonObject>())
                {
                    var old = stored.OfType<JsonObject>().FirstOrDefault(m => meta["id"] != null
                        ? Str(m["id"]) == Str(meta["id"]) : Str(m["key"]) == Str(meta["key"]));
                    if (old != null) old["value"] = meta["value"]?.DeepClone();
                    else stored.Add(new JsonObject { ["id"] = NextId("meta"), ["key"] = Str(meta["key"]), ["value"] = meta["value"]?.DeepClone() });
                }
            }
            else if (value is JsonObject inner && target[key] is JsonObject storedInner) Merge(storedInner, inner);
            else target[key] = value.DeepClone();
        }
    }

    private string Parent(string parents, HttpRequest request, string children)
    {
        var parentId = ulong.Parse(request.RouteValues["parent"]!.ToString()!);
        return Store(parents).ContainsKey(parentId) ? children + "/" + parentId : null;
    }

    private SortedDictionary<ulong, JsonObject> Store(string name) =>
        _items.TryGetValue(name, out var store) ? store : _items[name] = new();

    private List<JsonObject> List(string name) => Store(name).Values.ToList();

    private ulong NextId(string counter) => _lastIds[counter] = _lastIds.GetValueOrDefault(counter) + 1;

    private static async Task<JsonObject> ReadBody(HttpRequest request)
    {
        try
        {
            return JsonNode.Parse(await new StreamReader(request.Body).ReadToEndAsync()) as JsonObject;
        }
        catch (System.Text.Json.JsonException)
        {
            return null;
        }
    }

    private static JsonObject Obj(string json) => (JsonObject)JsonNode.Parse(json)!;
    private static ulong Id(JsonObject item) => ulong.Parse(Str(item["id"]));
    private static string Str(JsonNode node) => node?.ToString() ?? "";
    private static decimal? Dec(JsonNode node) =>
        decimal.TryParse(Str(node), NumberStyles.Number, CultureInfo.InvariantCulture, out var value) ? value : null;

    private static IResult Json(JsonNode node, int status = 200) =>
        Results.Text(node.ToJsonString(), "application/json", Encoding.UTF8, status);

    private static IResult NotFound() => Error(404, "rest_invalid_id", "Invalid ID.");

    private static IResult Error(int status, string code, string message) =>
        Json(new JsonObject { ["code"] = code, ["message"] = message, ["data"] = new JsonObject { ["status"] = status } }, status);
}
