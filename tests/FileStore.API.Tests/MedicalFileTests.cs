/*
 * Drives the medical file endpoints over HTTP through FileStoreFactory, each test taking a client
 * from ClientOf whose token names a center. Upload posts files as a multipart form and returns the
 * ids the server assigns; later reads, lists, replacements and deletes address those ids. Data
 * unwraps the "data" member of each reply after checking for 200. The factory is a class fixture,
 * so all tests share one database and earlier uploads stay stored, which is why every test filters
 * or fetches by the ids it created itself.
 */
using System.Net;
using System.Net.Http.Json;
using System.Text;
using System.Text.Json;

namespace FileStore.API.Tests;

public class MedicalFileTests(FileStoreFactory factory) : IClassFixture<FileStoreFactory>
{
    const string Url = "/api/FileStore/MedicalFile";

    /// <summary>
    /// Data fails the test on any status but 200, so tests that only await it, such as the Put and
    /// Delete steps, use it as their success check.
    /// </summary>
    static async Task<JsonElement> Data(HttpResponseMessage response)
    {
        Assert.Equal(HttpStatusCode.OK, response.StatusCode);
        return (await response.Content.ReadFromJsonAsync<JsonElement>()).GetProperty("data");
    }

    /// <summary>
    /// Each part is named Files[i].Data, the indexed form that model binding reads into a list; two
    /// contents give Files[0].Data with scan0.pdf and Files[1].Data with scan1.pdf, and the reply's
    /// data array is read as ints.
    /// </summary>
    static async Task<int[]> Upload(HttpClient client, params string[] contents)
    {
        var form = new MultipartFormDataContent();
        for (var i = 0; i < contents.Length; i++)
            form.Add(new ByteArrayContent(Encoding.UTF8.GetBytes(contents[i])), $"Files[{i}].Data", $"scan{i}.pdf");
        return (await Data(await client.PostAsync(Url, form))).EnumerateArray().Select(x => x.GetInt32()).ToArray();
    }

    /// <summary>
    /// Files come back as base64 text in the "file" member, so expected values are encoded the same
    /// way: Base64("a") gives "YQ==".
    /// </summary>
    static string Base64(string text) => Convert.ToBase64String(Encoding.UTF8.GetBytes(text));

    [Fact]
    public async Task Upload_stores_each_file_and_returns_the_ids_in_order()
    {
        var client = factory.ClientOf(1);
        var ids = await Upload(client, "first", "second");

        Assert.Equal(2, ids.Length);
        // Reading ids[1] back as "second" shows the returned ids follow the order of the form
        // parts.
        Assert.Equal(Base64("second"), (await Data(await client.GetAsync($"{Url}/{ids[1]}"))).GetProperty("file").GetString());
    }

    [Fact]
    public async Task List_returns_the_asked_ids_newest_first()
    {
        var client = factory.ClientOf(1);
        var ids = await Upload(client, "a", "b");

        // The id parameter takes a comma-separated list, so only this test's two files are asked
        // for among all files in the shared database.
        var list = (await Data(await client.GetAsync($"{Url}?id={ids[0]},{ids[1]}&Page=1&PageSize=10"))).GetProperty("list");

        // Newest first means ids[1], uploaded after ids[0], is listed first; list[1] is therefore
        // the file holding "a".
        Assert.Equal([ids[1], ids[0]], list.EnumerateArray().Select(x => x.GetProperty("id").GetInt32()));
        Assert.Equal(Base64("a"), list[1].GetProperty("file").GetString());
    }

    [Fact]
    public async Task Get_returns_the_file()
    {
        var client = factory.ClientOf(1);
        var id = (await Upload(client, "report"))[0];

        Assert.Equal(Base64("report"), (await Data(await client.GetAsync($"{Url}/{id}"))).GetProperty("file").GetString());
    }

    [Fact]
    public async Task Put_replaces_the_file()
    {
        var client = factory.ClientOf(1);
        var id = (await Upload(client, "old"))[0];
        // The Put form carries the id both in the route and as a form field, with the new content
        // under "File".
        var form = new MultipartFormDataContent { { new StringContent(id.ToString()), "Id" }, { new ByteArrayContent(Encoding.UTF8.GetBytes("new")), "File", "new.png" } };

        await Data(await client.PutAsync($"{Url}/{id}", form));

        Assert.Equal(Base64("new"), (await Data(await client.GetAsync($"{Url}/{id}"))).GetProperty("file").GetString());
    }

    [Fact]
    public async Task Delete_removes_the_file()
    {
        var client = factory.ClientOf(1);
        var id = (await Upload(client, "gone"))[0];

        await Data(await client.DeleteAsync($"{Url}/{id}"));

        // Once deleted, the file reads back as 400, the same status a file of another center gives
        // below.
        Assert.Equal(HttpStatusCode.BadRequest, (await client.GetAsync($"{Url}/{id}")).StatusCode);
    }

    [Fact]
    public async Task List_counts_only_the_centers_files_it_returns()
    {
        var client = factory.ClientOf(3);
        var ids = await Upload(client, "a", "b");
        // Center 4's file id is put in center 3's query; expecting 2 for both the list and
        // totalCount shows the total is counted after the center filter, not from the ids asked
        // for.
        var other = (await Upload(factory.ClientOf(4), "c"))[0];

        var page = await Data(await client.GetAsync($"{Url}?id={ids[0]},{ids[1]},{other}&Page=1&PageSize=10"));

        Assert.Equal(2, page.GetProperty("list").GetArrayLength());
        Assert.Equal(2, page.GetProperty("pagination").GetProperty("totalCount").GetInt32());
    }

    /// <summary>
    /// Sizes 0 and 200 lie outside 1 to 50 and come back as 50; 20 is inside and is kept.
    /// </summary>
    [Theory]
    [InlineData(0, 50)]
    [InlineData(200, 50)]
    [InlineData(20, 20)]
    public async Task Page_size_outside_1_to_50_falls_back_to_50(int asked, int given)
    {
        var client = factory.ClientOf(1);
        var id = (await Upload(client, "x"))[0];

        var page = await Data(await client.GetAsync($"{Url}?id={id}&Page=1&PageSize={asked}"));

        Assert.Equal(given, page.GetProperty("pagination").GetProperty("pageSize").GetInt32());
    }

    [Fact]
    public async Task A_file_of_another_center_is_not_found()
    {
        var id = (await Upload(factory.ClientOf(1), "mine"))[0];

        // Center 2's token carries a different CenterId Guid than center 1, which owns the file.
        var response = await factory.ClientOf(2).GetAsync($"{Url}/{id}");

        Assert.Equal(HttpStatusCode.BadRequest, response.StatusCode);
        // The message is read from the first element of the reply's "errors" array.
        Assert.Equal("اطلاعات درخواستی یافت نشد", (await response.Content.ReadFromJsonAsync<JsonElement>()).GetProperty("errors")[0].GetString());
    }

    [Fact]
    public async Task A_call_without_a_token_is_refused()
    {
        // CreateClient is used directly, without ClientOf, so the request carries no Authorization
        // header.
        Assert.Equal(HttpStatusCode.Unauthorized, (await factory.CreateClient().GetAsync($"{Url}/1")).StatusCode);
    }
}
