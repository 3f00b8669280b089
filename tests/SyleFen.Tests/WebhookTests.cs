using System.Collections.Concurrent;
using System.Net;
using System.Net.Http.Json;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using Xunit;

namespace SyleFen.Tests;

[Collection("api")]
public class WebhookTests(ApiFixture api)
{
    /// <summary>
    /// A webhook consumer on loopback that keeps what it receives.
    /// </summary>
    private sealed class Consumer : IDisposable
    {
        private readonly HttpListener _listener = new();
        public readonly BlockingCollection<(string Path, string Token, string Body)> Received = new();
        public readonly string Url;

        public Consumer()
        {
            var free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            Url = $"http://127.0.0.1:{((IPEndPoint)free.LocalEndpoint).Port}/";
            free.Stop();
            _listener.Prefixes.Add(Url);
            _listener.Start();
            _ = Task.Run(async () =>
            {
                while (_listener.IsListening)
                {
                    var context = await _listener.GetContextAsync();
                    var body = await new StreamReader(context.Request.InputStream).ReadToEndAsync();
                    Received.Add((context.Request.Url!.AbsolutePath, context.Request.Headers["X-Token"] ?? "", body));
                    context.Response.Close();
                }
            });
        }

        public void Dispose() => _listener.Close();
    }

    [Fact]
    public async Task Each_hook_posts_its_body_as_json_to_every_consumer_of_its_stored_list()
    {
        using var client = await api.ClientFor("A");
        using var first = new Consumer();
        using var second = new Consumer();
        var hooks = new (string Route, string Hook, string Xml)[]
        {
            ("/v1/sb_handler/UpdateQuantity", "UpdateQuantity", "<Data><ProductId>1</ProductId><Quantity>5</Quantity></Data>"),
            ("/v1/sb_handler/UpdatePerson", "UpdatePerson", "<Data><PersonId>1</PersonId></Data>"),
            ("/v1/sb_handler/DeletePerson", "DeletePerson", "<Data><PersonId>1</PersonId></Data>"),
            ("/v1/sb_handler/UpdateProduct", "UpdateProduct", "<Data><ProductId>1</ProductId></Data>"),
            ("/v1/sb_handler/DeleteProduct", "DeleteProduct", "<Data><ProductId>1</ProductId></Data>"),
            ("/v1/public/sb_handler/UpdateQuantity", "UpdateQuantity", "<Data><ProductId>1</ProductId><Quantity>5</Quantity></Data>"),
            ("/v1/public/sb_handler/UpdatePerson", "UpdatePerson", "<Data><PersonId>1</PersonId></Data>"),
            ("/v1/public/sb_handler/UpdateProduct", "UpdateProduct", "<Data><ProductId>1</ProductId></Data>"),
            ("/v1/public/sb_handler/DeleteProduct", "DeleteProduct", "<Data><ProductId>1</ProductId></Data>"),
        };
        foreach (var hook in hooks.Select(h => h.Hook).Distinct())
        {
            var consumers = new[]
            {
                new { Url = first.Url + hook, Token = "X-Token:one" },
                new { Url = "http://127.0.0.1:1/closed", Token = "X-Token:none" },
                new { Url = second.Url + hook, Token = "X-Token:two" }
            };
            await client.PostAsJsonAsync("/v1/setting", new { KeyName = hook + "_Hook_List", Value = JsonSerializer.Serialize(consumers) });
        }
        foreach (var (route, hook, xml) in hooks)
        {
            var response = await client.PostAsync(route, new StringContent(xml, Encoding.UTF8, "application/xml"));
            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            foreach (var (consumer, token) in new[] { (first, "one"), (second, "two") })
            {
                Assert.True(consumer.Received.TryTake(out var received, TimeSpan.FromSeconds(20)), route);
                Assert.Equal("/" + hook, received.Path);
                Assert.Equal(token, received.Token);
                var id = xml.Contains("PersonId") ? "personId" : "productId";
                Assert.Equal(1, JsonDocument.Parse(received.Body).RootElement.GetProperty(id).GetInt32());
            }
        }
        var logs = await api.Query("SyleFenA", "STP_API_SelectLogs");
        Assert.Contains(logs, l => (string)l.Description == "sendPostRequest erorr");
    }
}
