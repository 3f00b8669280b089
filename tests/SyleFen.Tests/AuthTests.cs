using System.Net;
using System.Net.Http.Json;
using System.Text.Json;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.DependencyInjection;
using SyleFen.Application.Interfaces;
using SyleFen.Infrastructure.Enumeration;
using Xunit;

namespace SyleFen.Tests;

[Collection("api")]
public class AuthTests(ApiFixture api)
{
    [Fact]
    public async Task Home_version_and_swagger_answer()
    {
        Assert.StartsWith("solrirex", await api.Anonymous.GetStringAsync("/v1"));
        var version = await api.Anonymous.GetFromJsonAsync<JsonElement>("/v1/version");
        Assert.Equal("1.30.0", version.GetProperty("version").GetString());
        Assert.Contains("/v1/wp/login", await api.Anonymous.GetStringAsync("/swagger/v1/swagger.json"));
    }

    [Fact]
    public void The_program_does_not_start_without_its_signing_key()
    {
        using var factory = new WebApplicationFactory<SyleFen.WebApi.Program>().WithWebHostBuilder(b =>
            b.UseContentRoot(Directory.CreateTempSubdirectory().FullName));
        Assert.Equal("JwtSecretKey is not set", Assert.Throws<InvalidOperationException>(() => factory.CreateClient()).Message);
    }

    [Fact]
    public async Task Licence_server_refusal_answers_401_on_every_licensed_route()
    {
        var body = new { Code = "c", DeviceCode = "d", DeviceInfo = "i", UserId = 1, Password = "1234", InstituteKey = "A", ApplicationType = 2 };
        foreach (var route in new[] { "/v1/auth/activation", "/v1/auth", "/v1/auth/institutes", "/v1/wp/activation-login", "/v1/wp/login" })
        {
            var response = await api.Anonymous.PostAsJsonAsync(route, body);
            Assert.Equal(HttpStatusCode.Unauthorized, response.StatusCode);
        }
    }

    [Fact]
    public async Task Institutes_hide_their_databases_and_users_come_from_the_chosen_one()
    {
        var institutes = await api.Anonymous.GetFromJsonAsync<JsonElement[]>("/v1/auth/institutes");
        Assert.Equal(new[] { "A", "B" }, institutes.Select(i => i.GetProperty("key").GetString()));
        Assert.All(institutes, i => Assert.Equal("", i.GetProperty("db").GetString()));
        var usersA = await api.Anonymous.GetStringAsync("/v1/auth/users?instituteKey=A&applicationType=2");
        var usersB = await api.Anonymous.GetStringAsync("/v1/auth/users?instituteKey=B&applicationType=2");
        Assert.Contains("admin", usersA);
        Assert.NotEqual(usersA, usersB);
    }

    [Fact]
    public async Task Login_rejects_a_wrong_password_and_an_unknown_institute()
    {
        using var scope = api.Factory.Services.CreateScope();
        var auth = scope.ServiceProvider.GetRequiredService<IAppContext>().AuthService;
        Assert.Null(await auth.Login(ApplicationType.Android, 1, "wrong", "A"));
        Assert.Null(await auth.Login(ApplicationType.Android, 1, "1234", "Z"));
    }

    [Fact]
    public async Task A_token_opens_its_own_institute_database_only()
    {
        foreach (var route in new[] { "/v1/public/institute-info", "/v1/person?minPersonId=0&pageCount=10", "/v1/account/types",
                     "/v1/account/invoice-account-type", "/v1/wp/SelectProductsForRemove" })
        {
            Assert.Equal(HttpStatusCode.Unauthorized, (await api.Anonymous.GetAsync(route)).StatusCode);
        }
        Assert.Equal(HttpStatusCode.Unauthorized, (await api.Anonymous.PostAsJsonAsync("/v1/person/insert", new { })).StatusCode);
        using var a = await api.ClientFor("A");
        using var b = await api.ClientFor("B");
        var infoA = await a.GetStringAsync("/v1/public/institute-info");
        var infoB = await b.GetStringAsync("/v1/public/institute-info");
        Assert.NotEqual(infoA, infoB);
        Assert.NotEqual(await a.GetStringAsync("/v1/product?minProductId=0&pageCount=10"),
            await b.GetStringAsync("/v1/product?minProductId=0&pageCount=10"));
    }
}
