// Stand-in for the WordPress shop (WooCommerce and the shop's plugin): runs ShopServer until killed.
// Usage: dotnet run --project stubs/ShopStub -- --port 14332   (default port 14332)
using System.Runtime.InteropServices;
using ShopStub;

var portIndex = Array.IndexOf(args, "--port");
var port = portIndex >= 0 && portIndex + 1 < args.Length ? int.Parse(args[portIndex + 1]) : 14332;
using var server = new ShopServer(port);
await server.Start();
Console.WriteLine("listening on " + server.Url);
// The web host keeps SIGTERM and Ctrl+C from ending the process by themselves: end it here.
var stopped = new TaskCompletionSource();
using var term = PosixSignalRegistration.Create(PosixSignal.SIGTERM, _ => stopped.TrySetResult());
using var interrupt = PosixSignalRegistration.Create(PosixSignal.SIGINT, _ => stopped.TrySetResult());
await stopped.Task;
