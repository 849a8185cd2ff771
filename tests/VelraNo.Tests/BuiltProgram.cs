using System.Diagnostics;
using System.Net;
using System.Net.Sockets;

namespace VelraNo.Tests;

/// <summary>
/// Another program of the solution, as built beside this test (same configuration), run on a free
/// loopback port.
/// </summary>
public static class BuiltProgram
{
    public static int FreePort()
    {
        using var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        return ((IPEndPoint)listener.LocalEndpoint).Port;
    }

    /// <summary>
    /// Runs the dll of the project folder (from the solution's root) with the arguments on the given
    /// port, and waits until it listens.
    /// </summary>
    public static async Task<Process> StartAsync(string projectFolder, string dll, int port, params string[] arguments)
    {
        var testDir = new DirectoryInfo(AppContext.BaseDirectory);
        var root = testDir;
        while (!File.Exists(Path.Combine(root.FullName, "VelraNo.sln")))
            root = root.Parent;
        var process = Process.Start(new ProcessStartInfo("dotnet", [dll, "--urls", $"http://127.0.0.1:{port}", "--Logging:LogLevel:Default=Warning", .. arguments])
        {
            WorkingDirectory = Path.Combine(root.FullName, projectFolder, "bin", testDir.Parent.Name, testDir.Name)
        });
        for (var i = 0; i < 100; i++)
        {
            try
            {
                using var client = new TcpClient();
                await client.ConnectAsync(IPAddress.Loopback, port);
                return process;
            }
            catch (SocketException)
            {
                await Task.Delay(100);
            }
        }
        return process;
    }
}
