/*
 * A smoke test that the whole app starts in the test host and answers HTTP; the root path is
 * expected to return 404.
 */
using System.Net;
using Microsoft.AspNetCore.Mvc.Testing;

namespace VelraNo.Tests;

public class StartTests(WebApplicationFactory<Program> factory) : IClassFixture<WebApplicationFactory<Program>>
{
    [Fact]
    public async Task The_start_answers_http()
    {
        var response = await factory.CreateClient().GetAsync("/");
        Assert.Equal(HttpStatusCode.NotFound, response.StatusCode);
    }
}
