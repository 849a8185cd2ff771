using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Security.Claims;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.DependencyInjection;
using VelraNo.Shared.Common;

namespace VelraNo.Tests;

/// <summary>
/// A stand-in server of stubs/ that the solution built beside the tests (same configuration), run
/// as a process of its own on free loopback ports until disposed.
/// </summary>
public sealed class StandIn : IDisposable
{
    private readonly Process _process;
    public int[] Ports { get; }

    private StandIn(Process process, int[] ports) => (_process, Ports) = (process, ports);

    public string Url(int port = 0) => $"http://127.0.0.1:{Ports[port]}";

    /// <summary>
    /// Starts the project's stand-in (or, with a folder, another program of the solution) on this many
    /// ports, with the arguments made of them, and waits until it listens.
    /// </summary>
    public static async Task<StandIn> StartAsync(string project, int ports = 1, Func<int[], string[]> arguments = null, string folder = null)
    {
        var free = Enumerable.Range(0, ports).Select(_ => FreePort()).ToArray();
        var testDir = new DirectoryInfo(AppContext.BaseDirectory);
        var root = testDir;
        while (!File.Exists(Path.Combine(root.FullName, "VelraNo.sln")))
            root = root.Parent;
        var urls = string.Join(';', free.Select(p => $"http://127.0.0.1:{p}"));
        var standIn = new StandIn(Process.Start(new ProcessStartInfo("dotnet", [$"{project}.dll", "--urls", urls, "--Logging:LogLevel:Default=Warning", .. arguments?.Invoke(free) ?? []])
        {
            WorkingDirectory = Path.Combine(root.FullName, folder ?? Path.Combine("stubs", project), "bin", testDir.Parent.Name, testDir.Name)
        }), free);
        for (var i = 0; i < 600; i++)
        {
            try
            {
                using var client = new TcpClient();
                await client.ConnectAsync(IPAddress.Loopback, free[^1]);
                break;
            }
            catch (SocketException)
            {
                await Task.Delay(100);
            }
        }
        return standIn;
    }

    private static int FreePort()
    {
        using var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        return ((IPEndPoint)listener.LocalEndpoint).Port;
    }

    public void Dispose()
    {
        _process.Kill(entireProcessTree: true);
        _process.WaitForExit();
    }
}

/// <summary>
/// The outside servers' stand-in (stubs/OutsideApis): the SMS and other servers on its first port,
/// the accounting server on its second.
/// </summary>
public sealed class OutsideApis : IAsyncLifetime
{
    public StandIn Server { get; private set; }

    public async Task InitializeAsync() => Server = await StandIn.StartAsync("OutsideApis", 2, p => ["--AccountingPort", p[1].ToString()]);

    /// <summary>Points the start's outside addresses at the stand-in.</summary>
    public void Point(IWebHostBuilder builder) => builder
        .UseSetting("Setting:AccountingBaseUrl", Server.Url(1))
        .UseSetting("Setting:BaseSmsApiUrl", Server.Url())
        .UseSetting("Setting:TaxServiceBaseUrl", Server.Url());

    public Task DisposeAsync()
    {
        Server.Dispose();
        return Task.CompletedTask;
    }
}

public static class StartScopes
{
    /// <summary>A scope of the start whose request is made by the given user, of the given office (none by default).</summary>
    public static IServiceScope Scope(this WebApplicationFactory<Program> factory, int userId = 0, int? officeId = null)
    {
        var scope = factory.Services.CreateScope();
        scope.ServiceProvider.GetRequiredService<IHttpContextAccessor>().HttpContext = new DefaultHttpContext
        {
            User = new ClaimsPrincipal(new ClaimsIdentity(officeId is null
                ? [new Claim(ClaimTypes.NameIdentifier, userId.ToString())]
                : [new Claim(ClaimTypes.NameIdentifier, userId.ToString()), new Claim(CustomClaimTypes.OfficeId, officeId.ToString())], "Bearer"))
        };
        return scope;
    }
}
