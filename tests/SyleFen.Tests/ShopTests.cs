using System.Net;
using System.Net.Http.Json;
using System.Text.Json;
using SyleFen.Application.Services;
using SyleFen.Infrastructure.Enumeration;
using Xunit;

namespace SyleFen.Tests;

[Collection("api")]
public class ShopTests(ApiFixture api)
{
    [Fact]
    public async Task Shop_routes_answer_400_until_the_shop_is_connected()
    {
        using var client = await api.ClientFor("A", ApplicationType.Wordpress);
        WordpressService.WpIsConnected = false;
        foreach (var route in new[]
                 {
                     "ttttttt", "import_users", "import-product-group", "import-product-image", "import-product",
                     "import-color", "import-size", "import-variation", "import-product-price", "send-orders",
                     "group/update?groupId=1&number=1", "product-image/update?productId=1", "SelectProductsForRemove"
                 })
        {
            Assert.Equal(HttpStatusCode.BadRequest, (await client.GetAsync("/v1/wp/" + route)).StatusCode);
        }
        foreach (var route in new[] { "users/update", "product/delete", "product/update", "update-variation", "add-order" })
        {
            Assert.Equal(HttpStatusCode.BadRequest, (await client.PostAsJsonAsync("/v1/wp/" + route, new { })).StatusCode);
        }
        await api.ConnectShop();
        Assert.Equal("Pong", await client.GetStringAsync("/v1/wp/Ping"));
        var plugin = await client.GetFromJsonAsync<JsonElement>("/v1/wp/ttttttt");
        Assert.Equal(1, plugin.GetProperty("warehouse").GetProperty("pacc_warehouse").GetInt32());
        Assert.Equal(4, plugin.GetProperty("gateway").GetProperty("pacc_gateway").GetInt32());
    }

    [Fact]
    public async Task Config_stores_the_background_flags_and_the_lookups_answer()
    {
        await api.ConnectShop();
        using var client = await api.ClientFor("A", ApplicationType.Wordpress);
        Assert.Equal(HttpStatusCode.OK, (await client.PostAsJsonAsync("/v1/wp/config", new { ImportUsersBackground = true })).StatusCode);
        var settings = await client.GetFromJsonAsync<JsonElement[]>("/v1/setting");
        string Flag(string key) => settings!.Single(s => s.GetProperty("keyName").GetString() == key).GetProperty("value").GetString()!;
        Assert.Equal("True", Flag("ImportUsersBackground"));
        Assert.Equal("False", Flag("ImportVariationBackground"));

        Assert.NotEmpty((await client.GetFromJsonAsync<JsonElement[]>("/v1/wp/list-warehouses"))!);
        var banks = await client.GetFromJsonAsync<JsonElement[]>("/v1/wp/list-bank");
        Assert.NotEmpty(banks!);
        Assert.All(banks!, b => Assert.Equal(4, b.GetProperty("accountTypeId").GetInt32()));
        var dashboard = await client.PostAsJsonAsync("/v1/wp/dashboard", new { AccountId = 1 });
        Assert.NotEmpty((await dashboard.Content.ReadFromJsonAsync<JsonElement[]>())!);
    }

    [Fact]
    public async Task Stock_check_lists_the_lacking_items_and_variations()
    {
        using var client = await api.ClientFor("A", ApplicationType.Wordpress);
        Assert.Equal(HttpStatusCode.BadRequest, (await client.PostAsJsonAsync("/v1/wp/stock-check", new { WarehouseId = 1 })).StatusCode);
        var response = await client.PostAsJsonAsync("/v1/wp/stock-check", new
        {
            WarehouseId = 1,
            Products = new[]
            {
                new { ProductId = 11, ProductSku = "1", VariationId = 0, Quantity = 5 },
                new { ProductId = 12, ProductSku = "1", VariationId = 0, Quantity = 500 },
                new { ProductId = 21, ProductSku = "2-s1-c2", VariationId = 7, Quantity = 5 },
                new { ProductId = 22, ProductSku = "2-s1-c1", VariationId = 8, Quantity = 4 }
            }
        });
        var lacking = (await response.Content.ReadFromJsonAsync<JsonElement>()).GetProperty("lackInventoryVariations");
        Assert.Equal(new[] { 12, 22 }, lacking.EnumerateArray().Select(l => l.GetProperty("productId").GetInt32()));
        Assert.Equal(3, lacking[1].GetProperty("quantity").GetDecimal());
        Assert.Equal(1, lacking[1].GetProperty("size").GetInt32());
    }
}
