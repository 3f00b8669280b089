using System.Net;
using System.Net.Http.Headers;
using System.Net.Sockets;
using Dapper;
using LicenceServerStub;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.DependencyInjection;
using ShopStub;
using SqlServerStub;
using SyleFen.Application.Interfaces;
using SyleFen.Application.Services;
using SyleFen.DataLayer.Models;
using SyleFen.Infrastructure.Enumeration;
using Xunit;

namespace SyleFen.Tests;

/// <summary>
/// Starts the stand-ins on free loopback ports and the real program on Kestrel, pointed at them.
/// </summary>
public class ApiFixture : IAsyncLifetime
{
    internal WebApplicationFactory<SyleFen.WebApi.Program> Factory = null!;
    public TdsServer Sql = null!;
    public ShopServer Shop = null!;
    public LicenceServer Licence = null!;
    public string ApiUrl = "";
    public HttpClient Anonymous = null!;

    public string Db(string name) =>
        $"Server=127.0.0.1,{Sql.Port};Database={name};User Id=sa;Password=stand-in;Encrypt=False;TrustServerCertificate=True";

    public async Task InitializeAsync()
    {
        Sql = new TdsServer();
        Sql.Start();
        Licence = new LicenceServer();
        await Licence.Start();
        Shop = new ShopServer();
        await Shop.Start();
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        ApiUrl = $"http://127.0.0.1:{port}";
        Environment.SetEnvironmentVariable("ConnectionStrings__Db", Db("SyleFenA"));
        Environment.SetEnvironmentVariable("Institutes__0__Db", Db("SyleFenA"));
        Environment.SetEnvironmentVariable("Institutes__1__Db", Db("SyleFenB"));
        Environment.SetEnvironmentVariable("Institutes__0__ApiAddressFromDb", ApiUrl);
        Environment.SetEnvironmentVariable("Institutes__1__ApiAddressFromDb", ApiUrl);
        Environment.SetEnvironmentVariable("LicenceServerUrl", $"http://127.0.0.1:{Licence.Port}");
        Environment.SetEnvironmentVariable("TimedServicePeriodSeconds", "1");
        Factory = new WebApplicationFactory<SyleFen.WebApi.Program>();
        Factory.UseKestrel(port);
        Factory.StartServer();
        Anonymous = new HttpClient { BaseAddress = new Uri(ApiUrl) };
    }

    /// <summary>
    /// Logs in behind the licence check, through the program's own AuthService.
    /// </summary>
    public async Task<HttpClient> ClientFor(string institute, ApplicationType type = ApplicationType.Android)
    {
        using var scope = Factory.Services.CreateScope();
        var login = await scope.ServiceProvider.GetRequiredService<IAppContext>().AuthService
            .Login(type, 1, "1234", institute);
        var client = new HttpClient { BaseAddress = new Uri(ApiUrl) };
        client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", login.Token);
        return client;
    }

    /// <summary>
    /// Stores the shop connection as /v1/wp/login stores it, for institute A, and connects.
    /// </summary>
    public async Task ConnectShop()
    {
        using var scope = Factory.Services.CreateScope();
        var context = scope.ServiceProvider.GetRequiredService<IAppContext>();
        var credential = new CredentialModel { ApplicationType = ApplicationType.Wordpress, UserType = UserType.Person, UserId = 1, InstituteKey = "A" };
        foreach (var (key, value) in new[]
                 {
                     ("WordpressApiUrl", Shop.Url), ("WoocommerceApiConsumerKey", ShopServer.ConsumerKey),
                     ("WoocommerceApiConsumerSecret", ShopServer.ConsumerSecret), ("WordpressApiUser", ShopServer.ApiUser),
                     ("WordpressApiSecret", ShopServer.ApiSecret), ("WoocommerceInstituteKey", "A"), ("Background_UserId", "1")
                 })
        {
            await context.Uow.Setting.Value.STP_API_SetSettings(credential, key, value);
        }
        WordpressService.Config(context);
    }

    /// <summary>
    /// Reads rows straight from the SQL Server stand-in.
    /// </summary>
    public static async Task Eventually(Func<Task<bool>> condition)
    {
        for (var tries = 0; !await condition(); tries++)
        {
            Assert.True(tries < 100, "the condition never held");
            await Task.Delay(200);
        }
    }

    public async Task<List<dynamic>> Query(string database, string procedure, object? parameters = null)
    {
        await using var connection = new SqlConnection(Db(database));
        return (await connection.QueryAsync(procedure, parameters, commandType: System.Data.CommandType.StoredProcedure)).ToList();
    }

    public async Task DisposeAsync()
    {
        Anonymous.Dispose();
        await Factory.DisposeAsync();
        Shop.Dispose();
        Licence.Dispose();
        Sql.Dispose();
    }
}

[CollectionDefinition("api")]
public class ApiCollection : ICollectionFixture<ApiFixture>
{
}
