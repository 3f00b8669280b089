using System.Net;
using System.Net.Http.Json;
using System.Text.Json;
using Microsoft.Extensions.DependencyInjection;
using SyleFen.Application.Interfaces;
using SyleFen.Application.Services;
using SyleFen.DataLayer.Models;
using SyleFen.Infrastructure.Enumeration;
using Xunit;

namespace SyleFen.Tests;

[Collection("api")]
public class DataTests(ApiFixture api)
{
    [Fact]
    public async Task Read_routes_answer_the_seeded_rows()
    {
        using var client = await api.ClientFor("A");
        foreach (var route in new[]
                 {
                     "/v1/account", "/v1/account/types", "/v1/account/invoice-account-type",
                     "/v1/document/financial-institutions", "/v1/invoice/expenses-types",
                     "/v1/person?minPersonId=0&pageCount=10", "/v1/person/contacts", "/v1/person/groups",
                     "/v1/person/zones", "/v1/person/ways", "/v1/person/contact-details",
                     "/v1/person/sales-price-names", "/v1/person/visitors",
                     "/v1/product?minProductId=0&pageCount=10", "/v1/product/barcode", "/v1/product/warehouses",
                     "/v1/product/warehouse-remains", "/v1/product/groups", "/v1/product/types", "/v1/project",
                     "/v1/public/print-layout", "/v1/report", "/v1/setting"
                 })
        {
            var rows = await client.GetFromJsonAsync<JsonElement[]>(route);
            Assert.True(rows!.Length > 0, route);
        }
        var types = await client.GetFromJsonAsync<JsonElement[]>("/v1/account/types");
        Assert.Contains(types!, t => t.GetProperty("types").GetArrayLength() == 0);
        var product = await client.GetFromJsonAsync<JsonElement>("/v1/product/1");
        Assert.Equal(1, product.GetProperty("id").GetInt32());
        Assert.True(await client.GetFromJsonAsync<double>("/v1/product/product-remain?productId=1&wareHouseId=1") > 0);
        var images = await client.PostAsJsonAsync("/v1/product/images", new { ProductIds = new[] { 1 } });
        Assert.Contains("image1", await images.Content.ReadAsStringAsync());
        var report = (await client.GetFromJsonAsync<JsonElement[]>("/v1/report"))![0];
        var key = report.GetProperty("key").GetString();
        Assert.Equal(key, (await client.GetFromJsonAsync<JsonElement>($"/v1/report/{key}")).GetProperty("key").GetString());
        Assert.NotEmpty((await client.GetFromJsonAsync<JsonElement[]>($"/v1/report/{key}/fields"))!);
    }

    [Fact]
    public async Task Person_search_finds_by_term()
    {
        using var client = await api.ClientFor("A");
        var all = await client.GetFromJsonAsync<JsonElement[]>("/v1/person?minPersonId=0&pageCount=100");
        var title = all![0].GetProperty("title").GetString()!;
        var found = await client.GetFromJsonAsync<JsonElement[]>($"/v1/person/search?term={Uri.EscapeDataString(title)}");
        Assert.All(found!, p => Assert.Contains(title, p.GetProperty("title").GetString()));
        Assert.Empty((await client.GetFromJsonAsync<JsonElement[]>("/v1/person/search?term=no-such-person"))!);
    }

    [Fact]
    public async Task Product_remains_of_a_warehouse_hold_its_stock_only()
    {
        using var scope = api.Factory.Services.CreateScope();
        var products = scope.ServiceProvider.GetRequiredService<IAppContext>().Uow.Product.Value;
        var credential = new CredentialModel { ApplicationType = ApplicationType.Android, UserType = UserType.Person, UserId = 1, InstituteKey = "A" };
        var remains = await products.STP_API_SelectProductsRemain(credential, 2);
        Assert.Equal((decimal)await products.STP_API_GetProductRemain(credential, 1, 2), remains.Single(r => r.ProductId == 1).Quantity);
    }

    [Fact]
    public async Task Person_insert_is_read_back()
    {
        using var client = await api.ClientFor("A");
        var response = await client.PostAsJsonAsync("/v1/person/insert", new
        {
            LocalId = 7, Title = "Inserted Person", Address = "Tehran", SalePriceNoId = 1,
            ContactDetails = new[] { new { LocalId = 70, ContactDetailId = 1, Value = "09127776655" } }
        });
        var inserted = await response.Content.ReadFromJsonAsync<JsonElement>();
        Assert.Equal(7, inserted.GetProperty("localId").GetInt32());
        Assert.Equal(70, inserted.GetProperty("contactDetails")[0].GetProperty("localId").GetInt32());
        var found = await client.GetFromJsonAsync<JsonElement[]>("/v1/person/search?term=Inserted%20Person");
        Assert.Equal(inserted.GetProperty("accountId").GetInt32(), Assert.Single(found!).GetProperty("accountId").GetInt32());
    }

    [Fact]
    public async Task Document_and_invoice_inserts_answer_new_ids_against_local_ids_and_link()
    {
        using var client = await api.ClientFor("A");
        var document = await (await client.PostAsJsonAsync("/v1/document/insert", new
        {
            LocalId = 3, DocumentDate = DateTime.Today, RegisterDateTime = DateTime.Now, Comment = "d", ProjectId = 1,
            Items = new object[]
            {
                new { LocalId = 31, AmountIn = 10m, SrcAccountId = 1, DesAccountId = 2, Comment = "cash" },
                new { LocalId = 32, AmountOut = 5m, SrcAccountId = 1, DesAccountId = 2, Comment = "cheque",
                      CheckGet = new { Serial = "1", Sayad = "2", Date = DateTime.Today, BankAccountNumber = "3", FinancialInstitution = "4" },
                      Bank = new { State = 1, RefNum = "r", ResNum = "s", TerminalId = "t", CardNumber = "c" } }
            }
        })).Content.ReadFromJsonAsync<JsonElement>();
        var items = document.GetProperty("items");
        Assert.Equal(new[] { 31, 32 }, items.EnumerateArray().Select(i => i.GetProperty("localId").GetInt32()));
        Assert.NotEqual(items[0].GetProperty("id").GetInt32(), items[1].GetProperty("id").GetInt32());

        var invoice = await (await client.PostAsJsonAsync("/v1/invoice/insert", new
        {
            LocalId = 4, CustomerId = 1, InvoiceType = 1, InvoiceDate = DateTime.Today, RegisterDateTime = DateTime.Now,
            Items = new[] { new { LocalId = 41, RowNumber = 1, ProductId = 1, Price = 100m, Count = 2m, Quantity = 2m, Warehouse = 1, TaxPercent = 9m } },
            Expenses = new[] { new { LocalId = 42, ExpenseTypeId = 1, Price = 5m } }
        })).Content.ReadFromJsonAsync<JsonElement>();
        Assert.Equal(41, invoice.GetProperty("items")[0].GetProperty("localId").GetInt32());
        Assert.Equal(42, invoice.GetProperty("expenses")[0].GetProperty("localId").GetInt32());
        var link = await client.PostAsJsonAsync("/v1/invoice/update-document-id", new
        {
            InvoiceId = invoice.GetProperty("invoiceId").GetInt32(), DocumentId = items[0].GetProperty("id").GetInt32()
        });
        Assert.Equal(HttpStatusCode.NoContent, link.StatusCode);
    }

    [Fact]
    public async Task Setting_product_edit_and_location_points_are_stored()
    {
        using var client = await api.ClientFor("A");
        await client.PostAsJsonAsync("/v1/setting", new { KeyName = "TestKey", Value = "TestValue", Title = "t" });
        Assert.Contains("TestValue", await client.GetStringAsync("/v1/setting"));

        var product = await client.GetFromJsonAsync<JsonElement>("/v1/product/2");
        var edited = product.Deserialize<Dictionary<string, object>>()!;
        edited["title"] = "Edited Title";
        Assert.Equal(HttpStatusCode.NoContent, (await client.PostAsJsonAsync("/v1/product", edited)).StatusCode);
        Assert.Equal("Edited Title", (await client.GetFromJsonAsync<JsonElement>("/v1/product/2")).GetProperty("title").GetString());

        var point = await client.PostAsJsonAsync("/v1/public/insert-location-point", new
        {
            Points = new[] { new { UserId = 1, Lat = 35.7m, Lang = 51.4m, Date = DateTime.Now } }
        });
        Assert.Equal(HttpStatusCode.OK, point.StatusCode);
        var points = await api.Query("SyleFenA", "STUB_SelectTable", new { Name = "LocationPoints" });
        Assert.Contains(points, p => (decimal)p.Lat == 35.7m && (decimal)p.Lang == 51.4m);
    }

    [Fact]
    public async Task Report_data_pages_sorts_and_filters()
    {
        using var client = await api.ClientFor("A");
        var report = (await client.GetFromJsonAsync<JsonElement[]>("/v1/report"))![0];
        var key = report.GetProperty("key").GetString();
        var procedure = report.GetProperty("stp").GetString();
        async Task<JsonElement[]> Data(object body) =>
            (await (await client.PostAsJsonAsync($"/v1/report/{key}/data", body)).Content.ReadFromJsonAsync<JsonElement[]>())!;
        var all = await Data(new { StoredProcedure = procedure, Page = 1, RowsPerPage = 100, Sort = "Title", SortDirection = 0, Filters = Array.Empty<object>() });
        var page = await Data(new { StoredProcedure = procedure, Page = 1, RowsPerPage = 2, Sort = "Title", SortDirection = 1, Filters = Array.Empty<object>() });
        Assert.True(all.Length > 2);
        Assert.Equal(2, page.Length);
        Assert.Equal(all[^1].GetProperty("Title").GetString(), page[0].GetProperty("Title").GetString());
        var title = all[0].GetProperty("Title").GetString();
        var filtered = await Data(new { StoredProcedure = procedure, Page = 1, RowsPerPage = 100, Filters = new[] { new { Key = "Title", Value = title } } });
        Assert.All(filtered, r => Assert.Contains(title!, r.GetProperty("Title").GetString()));
    }

    [Fact]
    public async Task An_unhandled_exception_answers_500_and_is_logged()
    {
        using var client = await api.ClientFor("A", ApplicationType.Wordpress);
        client.Timeout = TimeSpan.FromSeconds(30);
        await api.ConnectShop();
        WordpressService.WpApp = new(() => new WordpressPluginClient("http://127.0.0.1:1", "user", "secret"));
        var response = await client.GetAsync("/v1/wp/SelectProductsForRemove");
        await api.ConnectShop();
        Assert.Equal(HttpStatusCode.InternalServerError, response.StatusCode);
        Assert.Equal("application/problem+json", response.Content.Headers.ContentType!.MediaType);
        var logs = await api.Query("SyleFenA", "STP_API_SelectLogs");
        Assert.Contains(logs, l => ((string)l.Address).Contains("SelectProductsForRemove"));
    }
}
