/*
 * Runs VelraNo's file store client against the real file store program, with no loopback server
 * between them. Each center token is for a new random center id, so two centers' files can be told
 * apart. Files are created and listed with the token passed in the arguments. They are then read,
 * replaced and deleted with the token carried on the current request. The finally block stops the
 * program and removes its database file even when an assertion fails.
 */
using System.Text;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Exceptions;
using VelraNo.Application.ExternalServices.FileStore;
using VelraNo.Application.ExternalServices.FileStore.DTOs;
using VelraNo.Services.Dto.Requests;

namespace VelraNo.Tests.ExternalServices;

/// <summary>
/// VelraNo's file store client, with the center tokens VelraNo makes, against FileStore.API itself:
/// the program the solution built, started on a free port.
/// </summary>
[Collection("ExternalServices")]
public class FileStoreRoundTripTests
{
    [Fact]
    public async Task VelraNos_client_keeps_a_centers_files_in_FileStore_and_another_centers_token_is_refused()
    {
        // A new database file name for each run, so files from earlier runs can't show up in the
        // listing.
        var database = Path.Combine(Path.GetTempPath(), $"filestore-{Guid.NewGuid():N}.db");
        // FileStore.API as the README starts it, with its own settings, on the stand-in provider and a new file.
        var fileStore = await StandIn.StartAsync("FileStore.API", 1, _ =>
            ["--Database:Provider=Sqlite", $"--ConnectionStrings:FileStoreConnection=Data Source={database}"], "FileStore.API");
        try
        {
            // A separate start of VelraNo, disposed when the try ends, because the shared fixture
            // points the file store address at the loopback server.
            await using var velraNo = ExternalServicesFixture.Start(b =>
            {
                b.UseSetting("ConnectionStrings:VelraNoConnection", ExternalServicesFixture.Database);
                b.UseSetting("Setting:FileStoreBaseUrl", fileStore.Url());
            });
            var services = velraNo.Services;
            var jwt = services.GetRequiredService<IJwtService>();
            var client = services.GetRequiredService<IFileStoreApiService>();
            // The two tokens differ only in their random CenterId, and that is what keeps one
            // center's files from the other.
            var token = jwt.CreateCenterToken(new BaseCenterDto(7, null) { CenterId = Guid.NewGuid().ToString() }).Token;
            var otherToken = jwt.CreateCenterToken(new BaseCenterDto(7, null) { CenterId = Guid.NewGuid().ToString() }).Token;
            // Sets the request that the token-less calls read their Authorization header from; it
            // holds until the next As.
            void As(string centerToken) => services.GetRequiredService<IHttpContextAccessor>().HttpContext =
                new DefaultHttpContext { Request = { Headers = { Authorization = "Bearer " + centerToken } } };

            var ids = await client.CreateAsync(new([new(Form("a.txt", "first")), new(Form("b.pdf", "second"))]), token);
            var page = await client.GetAsync(new FileStoreGetMedicalFilesModel.Request { Ids = [.. ids], Page = 1, PageSize = 10, Token = token });
            // The listing comes back newest first: the second file's id ahead of the first, each
            // with its content as Base64.
            Assert.Equal([(ids[1], Base64("second")), (ids[0], Base64("first"))], page.List.Select(x => (x.Id, x.File)));

            As(token);
            Assert.Equal(Base64("first"), (await client.GetByIdAsync(ids[0])).File);
            await client.UpdateAsync(new(ids[0], Form("c.png", "third")));
            Assert.Equal(Base64("third"), (await client.GetByIdAsync(ids[0])).File);
            await client.DeleteAsync(ids[0]);
            // Once deleted, the id is no longer found, and the client reports that as a
            // BadRequestException.
            await Assert.ThrowsAsync<BadRequestException>(() => client.GetByIdAsync(ids[0]));

            As(otherToken);
            // The other center may not read the first center's file; the file store answers with a
            // not-found message.
            var refused = await Assert.ThrowsAsync<BadRequestException>(() => client.GetByIdAsync(ids[1]));
            Assert.Equal("اطلاعات درخواستی یافت نشد", refused.Message);
            // The other center's delete raises nothing, yet the file survives, as the read with
            // the first token shows.
            await client.DeleteAsync(ids[1]);
            As(token);
            Assert.Equal(Base64("second"), (await client.GetByIdAsync(ids[1])).File);
        }
        finally
        {
            fileStore.Dispose();
            System.IO.File.Delete(database);
        }
    }

    private static IFormFile Form(string name, string text)
    {
        var bytes = Encoding.UTF8.GetBytes(text);
        return new FormFile(new MemoryStream(bytes), 0, bytes.Length, "Data", name) { Headers = new HeaderDictionary(), ContentType = "text/plain" };
    }

    /// <summary>
    /// File content as the file store returns it: the UTF-8 bytes in Base64, so "first" gives
    /// "Zmlyc3Q=".
    /// </summary>
    private static string Base64(string text) => Convert.ToBase64String(Encoding.UTF8.GetBytes(text));
}
