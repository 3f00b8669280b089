// Stand-in for the licence (activation) server. It always refuses: every activation and every
// verification is answered with status Unauthorized, so no code, device or token is licensed here.
namespace LicenceServerStub;

public class LicenceServer(int port = 0) : IDisposable
{
    private WebApplication? _app;

    public int Port { get; private set; } = port;

    public async Task Start()
    {
        var builder = WebApplication.CreateSlimBuilder();
        builder.WebHost.UseUrls($"http://127.0.0.1:{Port}");
        _app = builder.Build();
        _app.MapPost("/{route}", (string route) => Results.Json(new { Status = 1 }));
        await _app.StartAsync();
        Port = new Uri(_app.Urls.First()).Port;
    }

    public void Dispose() => _app?.StopAsync().GetAwaiter().GetResult();

    public static async Task Main(string[] args)
    {
        var index = Array.IndexOf(args, "--port");
        using var server = new LicenceServer(index >= 0 ? int.Parse(args[index + 1]) : 14331);
        await server.Start();
        Console.WriteLine($"listening on http://127.0.0.1:{server.Port}");
        await server._app!.WaitForShutdownAsync();
    }
}
