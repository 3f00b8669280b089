using System.Net.Http.Json;
using System.Text.Json;
using SyleFen.Application.Services;
using SyleFen.Infrastructure.Enumeration;
using WooCommerceNET.WooCommerce.v3;
using Xunit;

namespace SyleFen.Tests;

/// <summary>
/// The shop imports, the order sync and a timed run, seen in the shop stand-in and the database.
/// </summary>
[Collection("api")]
public class ShopImportTests(ApiFixture api)
{
    private static async Task Finished(HttpClient client, string route, string? statusRoute = null)
    {
        var started = await client.GetFromJsonAsync<JsonElement>($"/v1/wp/{route}");
        Assert.NotNull(started.GetProperty("message").GetString());
        await ApiFixture.Eventually(async () =>
        {
            var status = await client.GetFromJsonAsync<JsonElement>($"/v1/wp/{statusRoute ?? route + "-status"}");
            return !status.GetProperty("running").GetBoolean() && status.GetProperty("message").GetString() == "پایان یافت.";
        });
    }

    [Fact]
    public async Task Each_import_syncs_every_row_and_reports_its_end()
    {
        await api.ConnectShop();
        using var client = await api.ClientFor("A", ApplicationType.Wordpress);
        var wc = WordpressService.Wc.Value;

        await Finished(client, "import-product-group");
        var groups = await client.GetFromJsonAsync<JsonElement[]>("/v1/product/groups");
        var categories = await wc.Category.GetAll(new() { { "per_page", "100" } });
        Assert.All(groups!, g => Assert.Contains(categories, c => c.name == g.GetProperty("title").GetString()));

        await Finished(client, "import-product");
        var products = await client.GetFromJsonAsync<JsonElement[]>("/v1/product?minProductId=0&pageCount=100");
        var shopProducts = await wc.Product.GetAll(new() { { "per_page", "100" } });
        Assert.All(products!, p => Assert.Contains(shopProducts, s => s.sku == p.GetProperty("id").GetInt32().ToString()));

        await Finished(client, "import-product-image");
        Assert.Equal(2, (await wc.Product.GetAll(new() { { "sku", "1" } }))[0].images.Count);

        foreach (var (route, attribute, lookup) in new[] { ("import-color", "رنگ", "STP_API_SelectColors"), ("import-size", "سایز", "STP_API_SelectSizes") })
        {
            await Finished(client, route);
            var shopAttribute = (await wc.Attribute.GetAll()).Single(a => a.name == attribute);
            var terms = (await wc.Attribute.Terms.GetAll(shopAttribute.id, new() { { "per_page", "100" } })).Select(t => t.name);
            Assert.Equal((await api.Query("SyleFenA", lookup)).Select(r => (string)r.Title).Order(), terms.Order());
        }

        var shopProduct = (await wc.Product.GetAll(new() { { "sku", "2" } }))[0];
        var variation = (await wc.Product.Variations.GetAll(shopProduct.id)).First();
        await wc.Product.Variations.Update(variation.id!.Value, new Variation { stock_quantity = 99, regular_price = 1 }, shopProduct.id!.Value);
        await Finished(client, "import-variation");
        await Finished(client, "import-product-price");
        variation = await ShopVariation(shopProduct, variation.sku);
        Assert.NotEqual(99, variation.stock_quantity);
        Assert.NotEqual(1, variation.regular_price);

        await Finished(client, "import_users", "import-users-status");
        var persons = await client.GetFromJsonAsync<JsonElement[]>("/v1/person?minPersonId=0&pageCount=100");
        var metas = await WordpressService.WpApp.Value.UserMeta.GetAll(new() { { "key", "pacc_sku" } });
        Assert.Equal(persons!.Where(p => p.GetProperty("mobile").GetString()?.StartsWith("09") == true)
            .Select(p => p.GetProperty("accountId").GetInt32().ToString()).Order(), metas.Select(m => m.value).Order());
    }

    private static async Task<Variation> ShopVariation(WooCommerceNET.WooCommerce.v3.Product product, string sku) =>
        (await WordpressService.Wc.Value.Product.Variations.GetAll(product.id, new() { { "per_page", "100" } })).Single(v => v.sku == sku);

    [Fact]
    public async Task Orders_posted_fetched_by_id_and_sent_are_stored_once_as_invoices_with_their_payments()
    {
        await api.ConnectShop();
        using var client = await api.ClientFor("A", ApplicationType.Wordpress);
        var wc = WordpressService.Wc.Value;
        await client.PostAsJsonAsync("/v1/wp/users/update", new { PersonId = 1 });
        await client.PostAsJsonAsync("/v1/wp/product/update", new { ProductId = 1 });
        var customer = (await WordpressService.WpApp.Value.UserMeta.GetAll(new() { { "users", "1" }, { "key", "pacc_sku" } }))[0].user_id;
        var shopProduct = (await wc.Product.GetAll(new() { { "sku", "1" } }))[0];
        Task<Order> PlaceOrder(bool paid) => wc.Order.Add(new Order
        {
            customer_id = customer, set_paid = paid, payment_method = "zarinpal", transaction_id = "T" + paid,
            line_items = new() { new OrderLineItem { product_id = shopProduct.id, quantity = 2 } }
        });
        async Task<int> Stored(Order order)
        {
            var invoiceId = 0;
            await ApiFixture.Eventually(async () =>
            {
                var meta = (await wc.Order.Get(order.id!.Value)).meta_data?.FirstOrDefault(m => m.key == "pacc_invoice_id");
                return meta != null && int.TryParse(meta.value.ToString(), out invoiceId);
            });
            return invoiceId;
        }

        var posted = await PlaceOrder(true);
        await client.PostAsJsonAsync("/v1/wp/add-order", new
        {
            OrderId = posted.id, CustomerId = customer, Paid = true, TransactionId = "T1", PaymentMethod = "zarinpal", Total = posted.total,
            Items = new[] { new { ProductId = shopProduct.id, ProductSku = "1", Quantity = 2m, Price = shopProduct.regular_price } }
        });
        var postedInvoice = await Stored(posted);
        var fetched = await PlaceOrder(false);
        await client.GetAsync($"/v1/wp/add-order/{fetched.id}");
        var fetchedInvoice = await Stored(fetched);
        var sent = await PlaceOrder(true);
        await Finished(client, "send-orders");
        var sentInvoice = await Stored(sent);

        var orderIds = new[] { postedInvoice, fetchedInvoice, sentInvoice };
        var invoices = (await api.Query("SyleFenA", "STUB_SelectTable", new { Name = "Invoices" }))
            .Where(i => orderIds.Contains((int)i.Id)).ToList();
        Assert.Equal(3, invoices.Count);
        Assert.All(invoices, i => Assert.Equal(1, (int)i.CustomerId));
        Assert.Equal(2, invoices.Count(i => i.DocumentItemId != null));
        var items = await api.Query("SyleFenA", "STUB_SelectTable", new { Name = "InvoiceItems" });
        Assert.Contains(items, i => (int)i.InvoiceId == fetchedInvoice && (int)i.ProductId == 1 && (decimal)i.Quantity == 2);
        var banks = await api.Query("SyleFenA", "STUB_SelectTable", new { Name = "DocumentItemBanks" });
        Assert.Contains(banks, b => (string)b.resNum == posted.id.ToString() && (string)b.refNum == "T1");
    }

    [Fact]
    public async Task A_timed_run_sends_stock_to_the_shop_while_its_flag_is_on()
    {
        await api.ConnectShop();
        using var client = await api.ClientFor("A", ApplicationType.Wordpress);
        await client.PostAsJsonAsync("/v1/wp/product/update", new { ProductId = 1 });
        await client.PostAsJsonAsync("/v1/wp/update-variation", new { ProductId = 1, Quantity = 77 });
        await client.PostAsJsonAsync("/v1/wp/config", new { ImportVariationBackground = true });
        try
        {
            await ApiFixture.Eventually(async () =>
                (await WordpressService.Wc.Value.Product.GetAll(new() { { "sku", "1" } }))[0].stock_quantity == 40);
        }
        finally
        {
            await client.PostAsJsonAsync("/v1/wp/config", new { ImportVariationBackground = false });
        }
    }
}
