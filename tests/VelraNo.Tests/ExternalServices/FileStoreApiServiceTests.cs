/*
 * Checks the file store client against the shared loopback server. Each test sets the next status
 * and body with Answer, which also clears the recorded calls, then calls one client method. It
 * asserts on what the server recorded (method, path, query, headers, form fields) and on what the
 * client returned or threw. Create and Get carry their token in the arguments. The other methods
 * take the Authorization header from the current request, which AsRequest sets first. The last two
 * tests show how a failing status or a dropped connection becomes a BadRequestException.
 */
using System.Text;
using Microsoft.AspNetCore.Http;
using VelraNo.Application.Exceptions;
using VelraNo.Application.ExternalServices.FileStore;
using VelraNo.Application.ExternalServices.FileStore.DTOs;

namespace VelraNo.Tests.ExternalServices;

[Collection("ExternalServices")]
public class FileStoreApiServiceTests(ExternalServicesFixture fx)
{
    /// <summary>
    /// Resolved anew on each use from a new scope of the fixture's start, so each call gets its own
    /// scoped client.
    /// </summary>
    private IFileStoreApiService Service => fx.Get<IFileStoreApiService>();

    private static IFormFile File(string name, string text)
    {
        var bytes = Encoding.UTF8.GetBytes(text);
        // Headers is set before ContentType because ContentType is kept in the headers. The
        // loopback server records each file as name:text, so File("a.txt", "first") appears as
        // "a.txt:first".
        return new FormFile(new MemoryStream(bytes), 0, bytes.Length, "Data", name) { Headers = new HeaderDictionary(), ContentType = "text/plain" };
    }

    [Fact]
    public async Task Create_uploads_every_file_with_the_given_token_and_returns_the_ids()
    {
        // The ids come wrapped in a data property, and the client is expected to hand back the
        // inner list.
        fx.Api.Answer(200, """{"data":[11,12]}""");
        var ids = await Service.CreateAsync(new FileStoreCreateMedicalFileModel.Request(
            [new(File("a.txt", "first")), new(File("b.txt", "second"))]), "tok");

        Assert.Equal([11, 12], ids);
        // Exactly one request is made: all files go in the same multipart post, indexed Files[0],
        // Files[1].
        var call = Assert.Single(fx.Api.Calls);
        Assert.Equal(("POST", "/api/FileStore/MedicalFile"), (call.Method, call.Path));
        // A token passed as an argument goes out with a lowercase "bearer" prefix, while GetById
        // forwards the caller's header unchanged.
        Assert.Equal("bearer tok", call.Headers["Authorization"]);
        Assert.Equal("a.txt:first", call.Form["Files[0].Data"]);
        Assert.Equal("b.txt:second", call.Form["Files[1].Data"]);
    }

    [Fact]
    public async Task Get_pages_and_joins_the_ids_into_one_filter()
    {
        // A page of one item with totalCount 11: the pagination is the server's and is passed
        // through, not counted from the list.
        fx.Api.Answer(200, """{"data":{"list":[{"id":4,"file":"QQ=="}],"pagination":{"pageNumber":2,"pageSize":10,"totalCount":11}}}""");
        var page = await Service.GetAsync(new FileStoreGetMedicalFilesModel.Request { Ids = [4, 7, 9], Page = 2, PageSize = 10, Token = "tok" });

        Assert.Equal(new FileStoreGetMedicalFilesModel.Response(4, "QQ=="), Assert.Single(page.List));
        Assert.Equal(11, page.Pagination.TotalCount);
        // Unescaped so the check doesn't depend on how the commas are encoded; the three ids
        // become one comma-joined Id parameter after Page and PageSize.
        Assert.Equal("?Page=2&PageSize=10&Id=4,7,9", Uri.UnescapeDataString(fx.Api.Calls[0].Query));
    }

    [Fact]
    public async Task GetById_forwards_the_callers_authorization()
    {
        // No token argument here, so the client sends the current request's Authorization value as
        // it stands, capital "Bearer" included.
        fx.AsRequest("Bearer caller");
        fx.Api.Answer(200, """{"data":{"file":"aGk="}}""");

        Assert.Equal("aGk=", (await Service.GetByIdAsync(5)).File);
        Assert.Equal(("GET", "/api/FileStore/MedicalFile/5", "Bearer caller"), (fx.Api.Calls[0].Method, fx.Api.Calls[0].Path, fx.Api.Calls[0].Headers["Authorization"]));
    }

    [Fact]
    public async Task Update_puts_the_id_and_the_new_file()
    {
        fx.AsRequest("Bearer caller");
        // A null data body is what update and delete receive on success.
        fx.Api.Answer(200, """{"data":null}""");
        await Service.UpdateAsync(new FileStoreUpdateMedicalFileModel.Request(3, File("c.png", "png")));

        var call = fx.Api.Calls[0];
        // The id goes both in the path and in the form field Id; the new file goes under the field
        // File.
        Assert.Equal(("PUT", "/api/FileStore/MedicalFile/3", "3", "c.png:png"), (call.Method, call.Path, call.Form["Id"], call.Form["File"]));
    }

    [Fact]
    public async Task Delete_sends_a_delete_for_the_id()
    {
        fx.AsRequest("Bearer caller");
        fx.Api.Answer(200, """{"data":null}""");
        await Service.DeleteAsync(3);

        Assert.Equal(("DELETE", "/api/FileStore/MedicalFile/3"), (fx.Api.Calls[0].Method, fx.Api.Calls[0].Path));
    }

    [Fact]
    public async Task The_servers_errors_become_one_message()
    {
        fx.AsRequest("Bearer caller");
        // A 400 whose errors list is joined with commas, and no spaces, into the exception's
        // message.
        fx.Api.Answer(400, """{"errors":["missing","other center"]}""");

        var error = await Assert.ThrowsAsync<BadRequestException>(() => Service.DeleteAsync(3));
        Assert.Equal("missing,other center", error.Message);
    }

    [Fact]
    public async Task A_known_error_status_has_its_own_message_and_no_answer_means_unavailable()
    {
        fx.AsRequest("Bearer caller");
        // For 404 the body's errors are ignored and a fixed message is used instead.
        fx.Api.Answer(404, """{"errors":["ignored"]}""");
        var notFound = await Assert.ThrowsAsync<BadRequestException>(() => Service.DeleteAsync(3));
        Assert.Equal("خدمت مورد نظر در سرویس تصاویر یافت نشد", notFound.Message);

        // Drop makes the server abort the connection, so no status comes back; this gets its own
        // fixed message, still as a BadRequestException.
        fx.Api.Drop = true;
        var down = await Assert.ThrowsAsync<BadRequestException>(() => Service.DeleteAsync(3));
        Assert.Equal("سرویس تصاویر در دسترس نمی باشد به پشتیبانی مراجعه کنید", down.Message);
    }
}
