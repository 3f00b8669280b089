// Stand-in for SQL Server, used because no SQL Server runs on these machines.
// Usage: dotnet run --project stubs/SqlServerStub -- [--port 14330] [--seed path/to/seed.json]
namespace SqlServerStub;

public static class Program
{
    public static void Main(string[] args)
    {
        int port = 14330;
        string? seed = null;
        for (int i = 0; i + 1 < args.Length; i++)
        {
            if (args[i] == "--port") port = int.Parse(args[++i]);
            else if (args[i] == "--seed") seed = args[++i];
        }
        using var server = new TdsServer(port, seed);
        server.Start();
        Console.WriteLine($"listening on 127.0.0.1:{server.Port}");
        Thread.Sleep(Timeout.Infinite);
    }
}
