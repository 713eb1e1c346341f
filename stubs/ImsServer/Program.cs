// Stand-in for the API server, the label/print server and the network printers of IMSClient,
// written from the client's requests. The command line: --port N (0 = a free port),
// --data FILE (default data.json beside the binary), --prints FILE (default prints.zpl beside
// the data file).
namespace ImsServer;

internal static class Program
{
    public static async Task<int> Main(string[] args)
    {
        int port = 17000;
        string data = Path.Combine(AppContext.BaseDirectory, "data.json");
        string? prints = null;
        for (int i = 0; i < args.Length; i++)
        {
            string? next = i + 1 < args.Length ? args[i + 1] : null;
            switch (args[i])
            {
                case "--port" when int.TryParse(next, out int p): port = p; i++; break;
                case "--data" when next != null: data = next; i++; break;
                case "--prints" when next != null: prints = next; i++; break;
                default:
                    Console.Error.WriteLine("usage: ImsServer [--port N] [--data FILE] [--prints FILE]");
                    return 2;
            }
        }
        data = Path.GetFullPath(data);
        prints = Path.GetFullPath(prints ?? Path.Combine(Path.GetDirectoryName(data)!, "prints.zpl"));

        await using var host = await ImsServerHost.StartAsync(port, data, prints);
        Console.WriteLine($"ImsServer on 127.0.0.1:{host.Port}: API {host.BaseApi}/api.php, label server POST /");
        foreach (var p in host.PrinterPorts)
            Console.WriteLine($"printer {p.Key} on TCP port {p.Value}, prints appended to {prints}");
        await host.WaitForShutdownAsync();
        return 0;
    }
}
