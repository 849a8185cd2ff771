/*
 * Tests for service-detail discount settings, drug search and the program's outside addresses.
 * Each runs through services resolved from a request scope, or from a web application factory with
 * changed settings. The automation login is checked against a loopback server whose address
 * replaces Setting:AutomationBaseUrl. The settings-file update runs against copies of the
 * appsettings files in a temporary content root, so the program's own files stay untouched.
 */
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.DependencyInjection;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.DTOs.Requests.ServiceDetailSetting;
using VelraNo.Application.DTOs.Requests.User;
using VelraNo.Application.DTOs.Responses.Drugs;
using VelraNo.Application.Exceptions;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.CenterService;
using VelraNo.Tests.ExternalServices;

namespace VelraNo.Tests.Clinics;

/// <summary>
/// The services' discount settings, the drug list, the program's outside addresses and the office automation login
/// (a loopback server stands in for the automation server).
/// </summary>
[Collection("Clinics")]
public class OutsideAndSettingTests(ClinicsFixture fx)
{
    [Fact]
    public async Task A_centers_service_settings_are_made_then_updated_and_listed_by_score()
    {
        var office = await fx.Office();
        var first = await fx.SaveAsync(new CenterServiceDetail { OfficeId = office.Id, ServiceDetail = new ServiceDetail { Title = "Botox" } });
        var second = await fx.SaveAsync(new CenterServiceDetail { OfficeId = office.Id, ServiceDetail = new ServiceDetail { Title = "Filler" } });
        using var scope = fx.Request(office.Id);
        var settings = scope.Get<IServiceDetailSettingService>();

        // The second update sets the first service's score again, from 1 to 3 with discount on,
        // and adds the second, which keeps IsDiscountable false. The listing is then ordered by
        // score, 3 before 2.
        await settings.UpdateAsync(new UpdateServiceDetailSettingRequest { Services = [new() { ServiceDetailId = first.ServiceDetailId, Score = 1 }] });
        await settings.UpdateAsync(new UpdateServiceDetailSettingRequest { Services = [new() { ServiceDetailId = first.ServiceDetailId, Score = 3, IsDiscountable = true },
            new() { ServiceDetailId = second.ServiceDetailId, Score = 2 }] });
        var listed = (await settings.GetAsync(null)).ToList();
        Assert.Equal([("Botox", 3m, true), ("Filler", 2m, false)], listed.Select(x => (x.ServiceName, x.Score, x.IsDiscountable)));
        // A partial name, "Fill", is enough to find Filler.
        Assert.Equal(["Filler"], (await settings.GetAsync("Fill")).Select(x => x.ServiceName));
    }

    [Fact]
    public async Task Drugs_are_found_by_their_comment_once_per_erx_code()
    {
        var tag = Guid.NewGuid().ToString("N")[..8];
        // The two amoxicillin rows share one ERX code, while the aspirin row has another code and
        // a different comment. The search must return one result for the shared code and skip the
        // painkiller.
        await fx.SaveAsync(new Drugs { FullName = "Amoxicillin 500", Comment = "antibiotic " + tag, ERX = "E1" + tag, IsCoverd = 'Y', Format = 'C' });
        await fx.SaveAsync(new Drugs { FullName = "Amoxicillin 250", Comment = "antibiotic " + tag, ERX = "E1" + tag, IsCoverd = 'Y', Format = 'C' });
        await fx.SaveAsync(new Drugs { FullName = "Aspirin", Comment = "painkiller " + tag, ERX = "E2" + tag, IsCoverd = 'Y', Format = 'T' });
        using var scope = fx.Request(null);

        // The comment is searched in upper case but stored in lower case, so the match ignores
        // case.
        var found = await scope.Get<IDrugsService>().GetDrugsAsync(new SearchDrugsParamters { Comment = "ANTIBIOTIC " + tag, PageNumber = 1, PageSize = 10 });
        Assert.Equal(["E1" + tag], found.List.Select(x => x.ERX));
    }

    [Fact]
    public async Task The_outside_addresses_are_read_from_the_settings_and_the_automation_login_returns_the_servers_token()
    {
        using (var scope = fx.Request(null))
        {
            var addresses = await scope.Get<IAppSettingJsonService>().GetAsync();
            Assert.False(string.IsNullOrEmpty(addresses.PrescribeUrl));
            Assert.False(string.IsNullOrEmpty(addresses.LicenseBaseUrl1));
        }

        await using var api = new Loopback();
        await api.StartAsync();
        // This factory copy points AutomationBaseUrl at the loopback server, so the login calls
        // below reach it and not the configured address.
        await using var factory = fx.Factory.WithWebHostBuilder(b => b.UseSetting("Setting:AutomationBaseUrl", api.Url));
        using var automation = factory.Services.CreateScope();
        api.Answer(200, """{"token":"t-42"}""");
        // The login returns the "token" value of the server's JSON body. The first recorded call
        // must go to /account/login with a body that holds the username.
        Assert.Equal("t-42", await automation.Get<IAutomationService>().LoginAsync(new LoginDto { Username = "ali", Password = "p" }));
        Assert.Equal(("/account/login", true), (api.Calls[0].Path, api.Calls[0].Body.Contains("\"ali\"")));
        // A 401 reply from the server turns into BadRequestException.
        api.Answer(401, "{}");
        await Assert.ThrowsAsync<BadRequestException>(() => automation.Get<IAutomationService>().LoginAsync(new LoginDto { Username = "ali", Password = "bad" }));
    }

    [Fact]
    public async Task The_outside_addresses_are_written_into_the_programs_settings_file_leaving_the_empty_ones()
    {
        var root = Directory.CreateTempSubdirectory().FullName;
        // Every appsettings*.json is copied into a new temporary directory, which then serves as
        // the content root, so UpdateAsync writes to the copies.
        foreach (var file in Directory.GetFiles(fx.Factory.Services.GetRequiredService<IWebHostEnvironment>().ContentRootPath, "appsettings*.json"))
            File.Copy(file, Path.Combine(root, Path.GetFileName(file)));
        var before = Newtonsoft.Json.Linq.JObject.Parse(File.ReadAllText(Path.Combine(root, "appsettings.json")));
        await using var factory = fx.Factory.WithWebHostBuilder(b => b.UseContentRoot(root));
        var service = factory.Services.GetRequiredService<IAppSettingJsonService>();

        // PrescribeUrl2 is not given, so it keeps the value read before the update, while
        // LicenseBaseUrl2 lands under Setting:License:BaseUrl2.
        await service.UpdateAsync(new() { PrescribeUrl = "http://new", LicenseBaseUrl2 = "http://lic" });
        var json = Newtonsoft.Json.Linq.JObject.Parse(File.ReadAllText(Path.Combine(root, "appsettings.json")));
        Assert.Equal(("http://new", (string)before["Setting"]["PrescribeUrl2"], "http://lic"), ((string)json["Setting"]["PrescribeUrl"], (string)json["Setting"]["PrescribeUrl2"], (string)json["Setting"]["License"]["BaseUrl2"]));
        Directory.Delete(root, true);
    }
}
