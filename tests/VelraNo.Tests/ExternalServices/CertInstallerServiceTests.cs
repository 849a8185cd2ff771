/*
 * Checks ICertInstallerService.GetFile against a temporary web root holding a CertInstaller folder
 * with an appsettings.json and a file in bin. A second host is started on the shared database with
 * that web root, rooms are saved for a new clinic, and that clinic's claim is set on the request.
 * The download fails until some room has a CallServiceHost, and then it yields a zip of the
 * folder.
 */
using System.IO.Compression;
using System.Security.Claims;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using VelraNo.Shared.Common;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Exceptions;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.Departments;
using VelraNo.Domain.Entities.RecentlyAdded;
using VelraNo.Persistence.DataContext;

namespace VelraNo.Tests.ExternalServices;

/// <summary>The certificate installer download, built from the web root's installer folder.</summary>
[Collection("ExternalServices")]
public class CertInstallerServiceTests(ExternalServicesFixture fx)
{
    [Fact]
    public async Task GetFile_zips_the_installer_pointed_at_the_call_host_of_the_centers_rooms()
    {
        var webRoot = Directory.CreateTempSubdirectory().FullName;
        Directory.CreateDirectory(Path.Combine(webRoot, "CertInstaller", "bin"));
        // ClientServiceBaseUrl starts as "old" so the check below shows it was rewritten, while
        // Port shows that other settings keep their values.
        File.WriteAllText(Path.Combine(webRoot, "CertInstaller", "appsettings.json"), """{"ClientServiceBaseUrl":"old","Port":5}""");
        File.WriteAllText(Path.Combine(webRoot, "CertInstaller", "bin", "run.txt"), "run");
        await using var start = ExternalServicesFixture.Start(b =>
        {
            b.UseSetting("ConnectionStrings:VelraNoConnection", ExternalServicesFixture.Database);
            b.UseWebRoot(webRoot);
        });
        var context = fx.Get<ApplicationDbContext>();
        var clinic = new Clinic { Name = "cert", UniqeId = Guid.NewGuid(), City = new City { Name = "c", State = new State { Name = "s", Organization = new Organization { Name = "o" } } } };
        var department = new Department { Title = "d", Clinic = clinic };
        context.Add(new Room { Name = "no host", Department = department });
        await context.SaveChangesAsync();
        fx.AsRequest("").User = new ClaimsPrincipal(new ClaimsIdentity([new Claim(CustomClaimTypes.ClinicId, clinic.Id.ToString())]));
        var installer = start.Services.CreateScope().ServiceProvider.GetRequiredService<ICertInstallerService>();

        // The only room has no CallServiceHost, so the download stops with a BadRequestException.
        var error = await Assert.ThrowsAsync<BadRequestException>(installer.GetFile);
        Assert.Equal("آدرس سیستم فراخوان در اتاق ها تنظیم نشده است", error.Message);

        context.Add(new Room { Name = "caller", DepartmentId = department.Id, CallServiceHost = "http://10.0.0.5:7000" });
        await context.SaveChangesAsync();
        using var zip = new ZipArchive(new MemoryStream(await installer.GetFile()));

        // Entries keep their paths relative to the CertInstaller folder, and nested paths use the
        // platform's separator.
        Assert.Equal(["appsettings.json", Path.Combine("bin", "run.txt")], zip.Entries.Select(e => e.FullName).Order());
        var settings = JsonNode.Parse(zip.GetEntry("appsettings.json")!.Open())!;
        // The saved host replaced ClientServiceBaseUrl, and Port kept its value of 5.
        Assert.Equal(("http://10.0.0.5:7000", 5), (settings["ClientServiceBaseUrl"]!.ToString(), (int)settings["Port"]!));
        Directory.Delete(webRoot, true);
    }
}
