/*
 * Checks how IHostService forms the host address. A configured Setting:HostAddress is returned
 * without its trailing slash. Without one, the address is built from the current request's scheme
 * and host, port included.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.DependencyInjection;
using VelraNo.Application.Contracts.Services;

namespace VelraNo.Tests.Services;

public class HostServiceTests(WebApplicationFactory<Program> factory) : IClassFixture<WebApplicationFactory<Program>>
{
    [Fact]
    public void The_configured_host_address_is_given_without_its_trailing_slash()
    {
        // WithWebHostBuilder creates a separate host carrying this setting, so the shared factory
        // used by the other test stays unchanged.
        using var scope = factory.WithWebHostBuilder(b => b.UseSetting("Setting:HostAddress", "https://clinic.example/"))
            .Services.CreateScope();

        Assert.Equal("https://clinic.example", scope.ServiceProvider.GetRequiredService<IHostService>().GetHostAddress());
    }

    [Fact]
    public void Without_a_configured_address_the_request_address_is_given()
    {
        using var scope = factory.Services.CreateScope();
        var context = new DefaultHttpContext();
        context.Request.Scheme = "http";
        context.Request.Host = new HostString("10.0.0.5:8080");
        // The fake request is placed on this scope's accessor before the address is asked for.
        scope.ServiceProvider.GetRequiredService<IHttpContextAccessor>().HttpContext = context;

        Assert.Equal("http://10.0.0.5:8080", scope.ServiceProvider.GetRequiredService<IHostService>().GetHostAddress());
    }
}
