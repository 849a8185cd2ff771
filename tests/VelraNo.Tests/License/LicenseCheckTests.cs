using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using VelraNo.License;
using VelraNo.Services.Dto.Requests;

namespace VelraNo.Tests.License;

public class LicenseCheckTests
{
    [Fact]
    public async Task The_check_against_the_stand_in_finds_no_valid_licence()
    {
        var port = BuiltProgram.FreePort();
        using var standIn = await BuiltProgram.StartAsync(Path.Combine("stubs", "LicenseServer"), "LicenseServer.dll", port);
        try
        {
            await using var factory = new WebApplicationFactory<Program>().WithWebHostBuilder(b => b.ConfigureAppConfiguration((_, c) =>
                c.AddInMemoryCollection(new Dictionary<string, string> { ["Setting:License:BaseUrl1"] = $"http://127.0.0.1:{port}" })));
            using var scope = factory.Services.CreateScope();
            var license = scope.ServiceProvider.GetRequiredService<IVelraNoLicenseService>();
            var center = new BaseCenterDto(null, Random.Shared.Next(1_000_000, 2_000_000));

            await license.UpdateAsync("VN-TEST-KEY", center);
            var (isValid, licenseInfo) = await license.CheckLicenseAsync(center, forceFromServer: true);

            Assert.False(isValid);
            Assert.Equal("کلید لایسنس ناشناخته است", licenseInfo.Message);
            Assert.Equal(0, licenseInfo.NumberOfUsers);
        }
        finally
        {
            standIn.Kill(entireProcessTree: true);
        }
    }

    [Fact]
    public async Task Without_a_licence_a_module_route_is_refused_and_other_routes_stay_open()
    {
        await using var factory = new WebApplicationFactory<Program>();
        using var scope = factory.Services.CreateScope();
        var license = scope.ServiceProvider.GetRequiredService<IVelraNoLicenseService>();
        var center = new BaseCenterDto(null, Random.Shared.Next(1_000_000, 2_000_000));

        var (moduleAccess, message) = await license.CheckAccess("/api/Patient/AddPatient", "{}", center);
        var (otherAccess, _) = await license.CheckAccess("/api/Patient/GetPatient", "{}", center);

        Assert.False(moduleAccess);
        Assert.Equal("لایسنس معتبری برای این مرکز یافت نشد", message);
        Assert.True(otherAccess);
    }
}
