// Stand-in for the API server, the label/print server and the network printers of IMSClient,
// written from the client's requests: one HTTP listener on 127.0.0.1 serves the API server
// (POST /api/ims/api.php) and the label/print server (POST /); each printer of the data is a TCP
// listener whose received bytes (ZPL) are appended to the prints file. Usable in-process.
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Features;

namespace ImsServer;

/// <summary>What one printer received on one connection.</summary>
public sealed record PrintJob(string Printer, DateTime Time, string Data);

public sealed class ImsServerHost : IAsyncDisposable
{
    readonly Store store;
    readonly WebApplication app;
    readonly List<TcpListener> printers = new();
    readonly List<PrintJob> prints = new();
    readonly CancellationTokenSource stop = new();

    /// <summary>The HTTP port (both servers; the Settings page's check connects to it too).</summary>
    public int Port { get; private set; }
    /// <summary>The value for the client's BaseApi preference.</summary>
    public string BaseApi => $"http://127.0.0.1:{Port}/api/ims";
    public string DataFile { get; }
    public string PrintsFile { get; }

    ImsServerHost(Store store, WebApplication app, string dataFile, string printsFile)
    {
        this.store = store;
        this.app = app;
        DataFile = dataFile;
        PrintsFile = printsFile;
    }

    /// <summary>Loads the data, opens the printers' ports (port 0: a free one) and the HTTP port
    /// (0: a free one) on loopback.</summary>
    public static async Task<ImsServerHost> StartAsync(int port, string dataFile, string printsFile)
    {
        var store = new Store(Store.Load(dataFile));
        // no configuration files, environment or logging: only Kestrel on loopback
        var builder = WebApplication.CreateEmptyBuilder(new WebApplicationOptions());
        builder.WebHost.UseKestrelCore().ConfigureKestrel(k => k.Listen(IPAddress.Loopback, port));
        var app = builder.Build();
        var host = new ImsServerHost(store, app, dataFile, printsFile);
        app.Run(host.Serve);

        try
        {
            foreach (var p in store.Data.Printers)
            {
                var l = new TcpListener(IPAddress.Parse(p.Ip), p.Port);
                l.Start();
                host.printers.Add(l);
                store.PrinterPorts[p.Code] = ((IPEndPoint)l.LocalEndpoint).Port;
                _ = host.AcceptPrints(l, p.Code);
            }
            await app.StartAsync();
        }
        catch
        {
            await host.DisposeAsync();
            throw;
        }
        var address = app.Services.GetRequiredService<IServer>().Features.GetRequiredFeature<IServerAddressesFeature>().Addresses.First();
        host.Port = new Uri(address).Port;
        return host;
    }

    async Task Serve(HttpContext ctx)
    {
        string path = ctx.Request.Path.Value ?? "/";
        string what = path;
        int status = 200;
        string body;
        try
        {
            if (!HttpMethods.IsPost(ctx.Request.Method))
                throw new BadRequest("Usare POST");
            if (path.Equals("/api/ims/api.php", StringComparison.OrdinalIgnoreCase))
            {
                // the API server: form field fromDevice, answer {"toDevice": ...}
                if (!ctx.Request.HasFormContentType)
                    throw new BadRequest("Form fromDevice mancante");
                var form = await ctx.Request.ReadFormAsync();
                var req = Req.Parse(form["fromDevice"].FirstOrDefault() ?? throw new BadRequest("fromDevice mancante"));
                what = "API " + Req.Str(req, "action");
                JsonNode? payload;
                lock (store)
                    payload = ApiServer.Handle(store, req);
                body = new JsonObject { ["toDevice"] = payload }.ToJsonString();
            }
            else if (path == "/")
            {
                // the label/print server: JSON body, bare JSON answer
                var req = Req.Parse(await new StreamReader(ctx.Request.Body, Encoding.UTF8).ReadToEndAsync());
                what = "LABEL " + Req.Str(req, "ACTION_REQ_CODE");
                lock (store)
                    body = LabelServer.Handle(store, req).ToJsonString();
            }
            else
            {
                status = 404;
                body = "Not found";
            }
        }
        catch (Exception e) when (e is BadRequest or System.Text.Json.JsonException or InvalidDataException)
        {
            status = 400;
            body = e is BadRequest ? e.Message : "Richiesta non valida: " + e.Message;
            // the client shows the reason phrase for a refused login; keep it plain ASCII
            ctx.Features.GetRequiredFeature<IHttpResponseFeature>().ReasonPhrase =
                new string(body.Take(120).Select(c => c < 32 || c > 126 ? ' ' : c).ToArray());
        }
        catch (Exception e)
        {
            status = 500;
            body = e.Message;
            Console.WriteLine(e);
        }
        Console.WriteLine($"[ims] {what} -> {status}");
        ctx.Response.StatusCode = status;
        ctx.Response.ContentType = status == 200 ? "application/json; charset=utf-8" : "text/plain; charset=utf-8";
        await ctx.Response.WriteAsync(body);
    }

    async Task AcceptPrints(TcpListener listener, string code)
    {
        while (!stop.IsCancellationRequested)
        {
            TcpClient client;
            try { client = await listener.AcceptTcpClientAsync(stop.Token); }
            catch { return; }
            _ = Task.Run(async () =>
            {
                using (client)
                {
                    var bytes = new MemoryStream();
                    try { await client.GetStream().CopyToAsync(bytes, stop.Token); }
                    catch (Exception e) when (e is IOException or OperationCanceledException) { }
                    if (bytes.Length > 0)
                        Received(code, bytes.ToArray());
                }
            });
        }
    }

    void Received(string code, byte[] bytes)
    {
        string text = Encoding.ASCII.GetString(bytes);
        lock (prints)
        {
            File.AppendAllBytes(PrintsFile, bytes);
            prints.Add(new PrintJob(code, DateTime.Now, text));
        }
        Console.WriteLine($"[printer {code}] {bytes.Length} bytes\n{text}");
    }

    // ---- read access for tests

    /// <summary>Printer code → its TCP port (as opened, so a data port 0 gives the free port).</summary>
    public IReadOnlyDictionary<string, int> PrinterPorts
    {
        get { lock (store) return new Dictionary<string, int>(store.PrinterPorts); }
    }

    /// <summary>What the printers received, one entry per connection, in order.</summary>
    public IReadOnlyList<PrintJob> Prints
    {
        get { lock (prints) return prints.ToList(); }
    }

    /// <summary>Waits until the printers have received at least count connections' data.</summary>
    public async Task<bool> WaitForPrintsAsync(int count, TimeSpan timeout)
    {
        var end = DateTime.UtcNow + timeout;
        while (Prints.Count < count)
        {
            if (DateTime.UtcNow > end) return false;
            await Task.Delay(20);
        }
        return true;
    }

    /// <summary>A document's state on a side ("A"/"P"): DACON, CON or BLO; null if unknown.</summary>
    public string? DocumentState(long idDocumento, string side)
    {
        lock (store)
            return store.Doc(idDocumento) is { } d && Store.Side(side) is { } s ? Store.DocState(d, s) : null;
    }

    /// <summary>A trip's state on a side ("A"/"P") as the lists send it: DACON, PRO, CON or BLO.</summary>
    public string? TripState(long idViaggio, string side)
    {
        lock (store)
            return store.Trip(idViaggio) is { } t && Store.Side(side) is { } s ? store.TripHead(t, s)["statoViaggio"]?.GetValue<string>() : null;
    }

    /// <summary>The label ids of a reference (IDEtichetta), created or from the data.</summary>
    public IReadOnlyList<string> LabelIds(string idRif)
    {
        lock (store)
            return store.LabelsOf(idRif).Select(l => l.IDLabel).ToList();
    }

    /// <summary>A label's state (0 NULL, 1 CON) in a depot on a side (1 arrival, 2 departure);
    /// null if the label does not exist.</summary>
    public int? LabelState(string idLabel, string idMag, int arrDep)
    {
        lock (store)
            return store.FindLabel(idLabel) == null ? null : store.LabelState(idLabel, idMag, arrDep);
    }

    /// <summary>The printer code a user selected (SETPRINTER), or null.</summary>
    public string? SelectedPrinter(string idUser)
    {
        lock (store)
            return store.SelectedPrinter.GetValueOrDefault(idUser);
    }

    /// <summary>Completes when the process is asked to stop (Ctrl+C, SIGTERM).</summary>
    public Task WaitForShutdownAsync() => app.WaitForShutdownAsync();

    public async ValueTask DisposeAsync()
    {
        stop.Cancel();
        foreach (var l in printers)
            l.Stop();
        await app.StopAsync();
        await app.DisposeAsync();
    }
}
