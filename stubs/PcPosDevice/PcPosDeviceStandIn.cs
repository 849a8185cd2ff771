// Stands in for the card terminals (PC-POS devices) that VelraNo's PC-POS services talk to: real
// terminals can't be had here. A device is not rebuilt; each part gives the plain answer that lets
// the calling code run, and every payment it is asked for succeeds:
// - Beh Pardakht terminal (BehPardakhtPcPosService): a TCP listener at "BehPardakhtTerminal"
//   (host:port, the Ip and Port of a PosDevice row). It reads one JSON purchase request and answers
//   {"ReasonCode":"0"}.
// - Sep cloud PC-POS API (SepPcPosService): at this program's Urls, POST connect/token gives a bearer
//   token and POST v1/PcPosTransaction/StartPayment answers {"ErrorCode":0} to a request that carries it.
// - Parsian payment bridge (ParsianPcPosService): every request file dropped in "ParsianRequestPath"
//   gets a file of the same name in "ParsianResponsePath" with ResponseCode=00.
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace VelraNo.Stubs.PcPosDevice;

public static class PcPosDeviceStandIn
{
    private const string Token = "pcpos-stand-in-token";

    public static async Task Main(string[] args) => await Build(args).RunAsync();

    /// <summary>
    /// The web program with the Sep endpoints, plus the Beh Pardakht listener and the Parsian folder
    /// watcher as background work that runs while the program runs.
    /// </summary>
    public static WebApplication Build(string[] args)
    {
        var builder = WebApplication.CreateBuilder(args);
        builder.Services.AddHostedService<BehPardakhtTerminal>();
        builder.Services.AddHostedService<ParsianBridge>();
        var app = builder.Build();

        app.MapPost("/connect/token", () => Results.Json(new { access_token = Token, token_type = "bearer", expires_in = 3600 }));
        app.MapPost("/v1/PcPosTransaction/StartPayment", (HttpRequest request) =>
            request.Headers.Authorization.ToString().Equals($"bearer {Token}", StringComparison.OrdinalIgnoreCase)
                ? Results.Json(new { ErrorCode = 0 })
                : Results.Unauthorized());
        return app;
    }

    /// <summary>
    /// Answers each connection's first message with a successful purchase and closes it.
    /// </summary>
    private sealed class BehPardakhtTerminal(IConfiguration configuration) : BackgroundService
    {
        protected override async Task ExecuteAsync(CancellationToken stoppingToken)
        {
            var address = configuration["BehPardakhtTerminal"];
            if (string.IsNullOrWhiteSpace(address))
                return;
            var listener = new TcpListener(IPEndPoint.Parse(address));
            listener.Start();
            try
            {
                while (!stoppingToken.IsCancellationRequested)
                {
                    using var client = await listener.AcceptTcpClientAsync(stoppingToken);
                    var stream = client.GetStream();
                    var buffer = new byte[10025];
                    await stream.ReadAsync(buffer, stoppingToken);
                    var answer = Encoding.UTF8.GetBytes("{\"ReasonCode\":\"0\"}");
                    await stream.WriteAsync(answer, stoppingToken);
                }
            }
            catch (OperationCanceledException)
            {
            }
            finally
            {
                listener.Stop();
            }
        }
    }

    /// <summary>
    /// Looks at the request folder every 200 ms and answers each new file once.
    /// </summary>
    private sealed class ParsianBridge(IConfiguration configuration) : BackgroundService
    {
        protected override async Task ExecuteAsync(CancellationToken stoppingToken)
        {
            var requestPath = configuration["ParsianRequestPath"];
            var responsePath = configuration["ParsianResponsePath"];
            if (string.IsNullOrWhiteSpace(requestPath) || string.IsNullOrWhiteSpace(responsePath))
                return;
            Directory.CreateDirectory(requestPath);
            Directory.CreateDirectory(responsePath);
            try
            {
                while (!stoppingToken.IsCancellationRequested)
                {
                    foreach (var file in Directory.GetFiles(requestPath, "*.txt"))
                    {
                        await File.WriteAllTextAsync(Path.Combine(responsePath, Path.GetFileName(file)), "ResponseCode=00", stoppingToken);
                        File.Delete(file);
                    }
                    await Task.Delay(200, stoppingToken);
                }
            }
            catch (OperationCanceledException)
            {
            }
        }
    }
}
