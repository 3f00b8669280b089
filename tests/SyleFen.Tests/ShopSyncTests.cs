using System.Net;
using System.Net.Http.Json;
using System.Text;
using System.Text.Json;
using SyleFen.Application.Services;
using SyleFen.Infrastructure.Enumeration;
using Xunit;

namespace SyleFen.Tests;

/// <summary>
/// The per-item shop sync routes, each seen in the shop stand-in through the program's own clients.
/// </summary>
[Collection("api")]
public class ShopSyncTests(ApiFixture api)
{
    private async Task<HttpClient> Connected()
    {
        await api.ConnectShop();
        return await api.ClientFor("A", ApplicationType.Wordpress);
    }

    private static async Task<WooCommerceNET.WooCommerce.v3.Product?> ShopProduct(int id) =>
        (await WordpressService.Wc.Value.Product.GetAll(new() { { "sku", id.ToString() } })).SingleOrDefault();

    [Fact]
    public async Task User_update_creates_then_updates_one_customer_and_refuses_a_missing_mobile()
    {
        using var client = await Connected();
        for (var i = 0; i < 2; i++)
        {
            Assert.True(await (await client.PostAsJsonAsync("/v1/wp/users/update", new { PersonId = 2 })).Content.ReadFromJsonAsync<bool>());
        }
        var metas = await WordpressService.WpApp.Value.UserMeta.GetAll(new() { { "users", "2" } });
        var customerId = Assert.Single(metas, m => m.key == "pacc_sku").user_id!.Value;
        Assert.Contains(metas, m => m.key == "digits_phone" && m.value == "+989351234567" && m.user_id == customerId);
        Assert.Equal("customers+9351234567@shop.example", (await WordpressService.Wc.Value.Customer.Get(customerId)).email);
        Assert.False(await (await client.PostAsJsonAsync("/v1/wp/users/update", new { PersonId = 3 })).Content.ReadFromJsonAsync<bool>());
    }

    [Fact]
    public async Task Group_update_creates_then_updates_one_category_with_its_term_meta()
    {
        using var client = await Connected();
        Assert.Equal(HttpStatusCode.OK, (await client.GetAsync("/v1/wp/group/update?groupId=2&number=2")).StatusCode);
        Assert.Equal(HttpStatusCode.OK, (await client.GetAsync("/v1/wp/group/update?groupId=2&number=2")).StatusCode);
        var meta = Assert.Single(await WordpressService.WpApp.Value.TermMeta.GetAll(new() { { "key", "pacc_sku_group" }, { "values", "2-2" } }));
        Assert.Equal("Women", (await WordpressService.Wc.Value.Category.Get(meta.term_id!.Value)).name);
    }

    [Fact]
    public async Task Product_update_builds_the_product_with_categories_prices_stock_and_variations_once()
    {
        using var client = await Connected();
        await client.GetAsync("/v1/wp/group/update?groupId=1&number=1");
        await client.GetAsync("/v1/wp/group/update?groupId=1&number=2");
        Assert.Equal(HttpStatusCode.OK, (await client.PostAsJsonAsync("/v1/wp/product/update", new { ProductId = 2 })).StatusCode);
        Assert.Equal(HttpStatusCode.OK, (await client.PostAsJsonAsync("/v1/wp/product/update", new { ProductId = 2 })).StatusCode);
        Assert.Equal(HttpStatusCode.NotFound, (await client.PostAsJsonAsync("/v1/wp/product/update", new { ProductId = 999 })).StatusCode);

        var product = (await ShopProduct(2))!;
        var accounting = await client.GetFromJsonAsync<JsonElement>("/v1/product/2");
        Assert.Equal(accounting.GetProperty("title").GetString(), product.name);
        Assert.Equal("variable", product.type);
        Assert.Equal(2, product.categories.Count);
        Assert.Contains(product.meta_data, m => m.key == "pacc_product_unit" && m.value.ToString() == "Piece");
        var variations = await WordpressService.Wc.Value.Product.Variations.GetAll(product.id, new() { { "per_page", "100" } });
        Assert.Equal(6, variations.Count);
        var variation = variations.Single(v => v.sku == "2-s1-c1");
        Assert.Equal(3, variation.stock_quantity);
        Assert.Equal(accounting.GetProperty("salePrice1").GetDecimal(), variation.regular_price);
        Assert.Equal(accounting.GetProperty("salePrice2").GetDecimal(), variation.sale_price);

        Assert.Equal(HttpStatusCode.OK, (await client.PostAsJsonAsync("/v1/wp/update-variation", new { ProductId = 2, Size = 1, Color = 1, Quantity = 17 })).StatusCode);
        variations = await WordpressService.Wc.Value.Product.Variations.GetAll(product.id, new() { { "per_page", "100" } });
        Assert.Equal(6, variations.Count);
        Assert.Equal(17, variations.Single(v => v.sku == "2-s1-c1").stock_quantity);
    }

    [Fact]
    public async Task Update_variation_sets_a_simple_products_stock()
    {
        using var client = await Connected();
        await client.PostAsJsonAsync("/v1/wp/product/update", new { ProductId = 1 });
        Assert.Equal(40, (await ShopProduct(1))!.stock_quantity);
        await client.PostAsJsonAsync("/v1/wp/update-variation", new { ProductId = 1, Quantity = 8 });
        Assert.Equal(8, (await ShopProduct(1))!.stock_quantity);
    }

    [Fact]
    public async Task Products_are_removed_through_the_plugin()
    {
        using var client = await Connected();
        await client.PostAsJsonAsync("/v1/wp/product/update", new { ProductId = 3 });
        await client.PostAsJsonAsync("/v1/wp/product/update", new { ProductId = 4 });
        await client.PostAsJsonAsync("/v1/wp/product/delete", new { ProductId = 3 });
        Assert.Null(await ShopProduct(3));
        await WordpressService.Wc.Value.Product.Add(new() { sku = "999", name = "Not in the accounting" });
        Assert.Equal(HttpStatusCode.OK, (await client.GetAsync("/v1/wp/SelectProductsForRemove")).StatusCode);
        Assert.Null(await ShopProduct(999));
        Assert.NotNull(await ShopProduct(4));
    }

    [Fact]
    public async Task Product_image_route_serves_the_image_and_the_image_update_points_the_product_at_it()
    {
        var image = await api.Anonymous.GetAsync("/v1/wp/product-download-image/1/1/image.png");
        Assert.Equal("image/png", image.Content.Headers.ContentType!.MediaType);
        Assert.Equal(0x89, (await image.Content.ReadAsByteArrayAsync())[0]);

        using var client = await Connected();
        await client.GetAsync("/v1/wp/group/update?groupId=2&number=1");
        await client.GetAsync("/v1/wp/group/update?groupId=1&number=2");
        Assert.Equal(HttpStatusCode.OK, (await client.GetAsync("/v1/wp/product-image/update?productId=1")).StatusCode);
        var product = (await ShopProduct(1))!;
        Assert.Equal(new[] { "/v1/wp/product-download-image/1/1/image.png", "/v1/wp/product-download-image/1/2/image.png" },
            product.images.Select(i => i.src.Replace(api.ApiUrl, "")));
        var groups = await WordpressService.WpApp.Value.TermMeta.GetAll(new() { { "key", "pacc_sku_group" }, { "values", "2-1,1-2" } });
        Assert.Equal(groups.Select(g => g.term_id).Order(), product.categories.Select(c => c.id).Order());
    }

    [Fact]
    public async Task An_UpdateQuantity_webhook_reaches_the_shop_through_the_hook_list_that_login_registers()
    {
        using var client = await Connected();
        await client.PostAsJsonAsync("/v1/wp/product/update", new { ProductId = 2 });
        var token = client.DefaultRequestHeaders.Authorization!.Parameter;
        var hooks = new[] { new { Url = api.ApiUrl + "/v1/wp/update-variation", Token = "Authorization:Bearer " + token } };
        await client.PostAsJsonAsync("/v1/setting", new { KeyName = "UpdateQuantity_Hook_List", Value = JsonSerializer.Serialize(hooks) });
        var xml = "<Data><ProductId>2</ProductId><Size>2</Size><Color>2</Color><Quantity>21</Quantity></Data>";
        Assert.Equal(HttpStatusCode.OK, (await client.PostAsync("/v1/sb_handler/UpdateQuantity", new StringContent(xml, Encoding.UTF8, "application/xml"))).StatusCode);
        var product = (await ShopProduct(2))!;
        await ApiFixture.Eventually(async () =>
            (await WordpressService.Wc.Value.Product.Variations.GetAll(product.id, new() { { "per_page", "100" } }))
            .Single(v => v.sku == "2-s2-c2").stock_quantity == 21);
    }
}
