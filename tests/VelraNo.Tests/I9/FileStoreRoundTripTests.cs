using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Exceptions;
using VelraNo.Application.ExternalServices.FileStore;
using VelraNo.Application.ExternalServices.FileStore.DTOs;
using VelraNo.Services.Dto.Requests;

namespace VelraNo.Tests.I9;

/// <summary>
/// VelraNo's file store client, with the center tokens VelraNo makes, against FileStore.API itself:
/// the program the solution built, started on a free port with its own settings on a new SQLite file.
/// </summary>
[Collection("I9")]
public class FileStoreRoundTripTests
{
    [Fact]
    public async Task VelraNos_client_keeps_a_centers_files_in_FileStore_and_another_centers_token_is_refused()
    {
        var port = FreePort();
        var database = Path.Combine(Path.GetTempPath(), $"filestore-{Guid.NewGuid():N}.db");
        using var fileStore = await StartFileStoreAsync(port, database);
        try
        {
            await using var velraNo = I9Fixture.Start(b =>
            {
                b.UseSetting("ConnectionStrings:VelraNoConnection", I9Fixture.Database);
                b.UseSetting("Setting:FileStoreBaseUrl", $"http://127.0.0.1:{port}");
            });
            var services = velraNo.Services;
            var jwt = services.GetRequiredService<IJwtService>();
            var client = services.GetRequiredService<IFileStoreApiService>();
            var token = jwt.CreateCenterToken(new BaseCenterDto(7, null) { CenterId = Guid.NewGuid().ToString() }).Token;
            var otherToken = jwt.CreateCenterToken(new BaseCenterDto(7, null) { CenterId = Guid.NewGuid().ToString() }).Token;
            void As(string centerToken) => services.GetRequiredService<IHttpContextAccessor>().HttpContext =
                new DefaultHttpContext { Request = { Headers = { Authorization = "Bearer " + centerToken } } };

            var ids = await client.CreateAsync(new([new(Form("a.txt", "first")), new(Form("b.pdf", "second"))]), token);
            var page = await client.GetAsync(new FileStoreGetMedicalFilesModel.Request { Ids = [.. ids], Page = 1, PageSize = 10, Token = token });
            Assert.Equal([(ids[1], Base64("second")), (ids[0], Base64("first"))], page.List.Select(x => (x.Id, x.File)));

            As(token);
            Assert.Equal(Base64("first"), (await client.GetByIdAsync(ids[0])).File);
            await client.UpdateAsync(new(ids[0], Form("c.png", "third")));
            Assert.Equal(Base64("third"), (await client.GetByIdAsync(ids[0])).File);
            await client.DeleteAsync(ids[0]);
            await Assert.ThrowsAsync<BadRequestException>(() => client.GetByIdAsync(ids[0]));

            As(otherToken);
            var refused = await Assert.ThrowsAsync<BadRequestException>(() => client.GetByIdAsync(ids[1]));
            Assert.Equal("اطلاعات درخواستی یافت نشد", refused.Message);
            await client.DeleteAsync(ids[1]);
            As(token);
            Assert.Equal(Base64("second"), (await client.GetByIdAsync(ids[1])).File);
        }
        finally
        {
            fileStore.Kill(entireProcessTree: true);
            await fileStore.WaitForExitAsync();
            System.IO.File.Delete(database);
        }
    }

    private static IFormFile Form(string name, string text)
    {
        var bytes = Encoding.UTF8.GetBytes(text);
        return new FormFile(new MemoryStream(bytes), 0, bytes.Length, "Data", name) { Headers = new HeaderDictionary(), ContentType = "text/plain" };
    }

    private static string Base64(string text) => Convert.ToBase64String(Encoding.UTF8.GetBytes(text));

    private static int FreePort()
    {
        using var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        return ((IPEndPoint)listener.LocalEndpoint).Port;
    }

    /// <summary>
    /// Runs the FileStore.API that the solution built beside this test (same configuration) as the
    /// README starts it, on the stand-in SQLite provider and the given file, and waits until it listens.
    /// </summary>
    private static async Task<Process> StartFileStoreAsync(int port, string database)
    {
        var testDir = new DirectoryInfo(AppContext.BaseDirectory);
        var root = testDir;
        while (!System.IO.File.Exists(Path.Combine(root.FullName, "VelraNo.sln")))
            root = root.Parent;
        var process = Process.Start(new ProcessStartInfo("dotnet", ["FileStore.API.dll", "--urls", $"http://127.0.0.1:{port}",
            "--Database:Provider=Sqlite", $"--ConnectionStrings:FileStoreConnection=Data Source={database}", "--Logging:LogLevel:Default=Warning"])
        {
            WorkingDirectory = Path.Combine(root.FullName, "001_FileStoreAPI", "bin", testDir.Parent.Name, testDir.Name)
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
