/*
 * Starts the web app for each test and takes services from its container. A loopback HTTP server
 * takes the place of the accounting API, and dynamic report layouts are saved in a test database
 * that is not dropped first. Loopback.Answer sets the reply that the next request gets, and Calls
 * records the path and headers of that request. The accounting client is expected to unwrap the
 * data of a JSON envelope, to send the access token as a bearer header, and to turn an errors
 * object, a 401 status or an empty body into BadRequestException.
 */
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.DependencyInjection;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.DTOs.Requests.DynamicReportSetting;
using VelraNo.Application.Exceptions;
using VelraNo.Application.ExternalServices.AlbenorAccounting;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs;
using VelraNo.Shared;
using VelraNo.Shared.AppEnums;
using VelraNo.Tests.ExternalServices;

namespace VelraNo.Tests.DynamicReports;

/// <summary>The accounting API client and the dynamic report layouts, through the start's container.</summary>
public class AccountingClientAndReportLayoutTests
{
    private static readonly string Database = $"Host=127.0.0.1;Port=5432;Database=velrano_accounting_client{Environment.GetEnvironmentVariable("VELRANO_TEST_DB_SUFFIX")};Username=velrano;Password=velrano";

    [Fact]
    public async Task The_accounting_client_reads_the_envelope_and_turns_failures_into_BadRequest()
    {
        await using var api = new Loopback();
        await api.StartAsync();
        // The accounting base URL setting points the client at the loopback server instead of a
        // real API.
        await using var factory = new WebApplicationFactory<Program>().WithWebHostBuilder(b => b
            .UseSetting("ConnectionStrings:VelraNoConnection", Database)
            .UseSetting("Setting:AccountingBaseUrl", api.Url));
        var client = factory.Services.GetRequiredService<IAlbenorAccountingApiService>();

        api.Answer(200, """{"data":{"token":"t1"},"errors":[]}""");
        Assert.Equal("t1", (await client.LoginAsync(new AccountingLoginModel.Request("k"))).Token);
        Assert.Equal("/api/Accounting/Login", api.Calls.Single().Path);

        api.Answer(200, """{"data":[{}],"errors":[]}""");
        // The access token from the request goes out as "bearer a" in the Authorization header.
        Assert.Single(await client.GetAccountingObjectsListAsync(new AccountingGetAccountingObjectsModel.Request { AccessToken = "a" }));
        Assert.Equal("bearer a", api.Calls.Single().Headers["Authorization"]);

        // The values of the errors object are joined with a comma, so "A" and "B" become the
        // message "A,B".
        api.Answer(200, """{"errors":{"x":"A","y":"B"}}""");
        Assert.Equal("A,B", (await Assert.ThrowsAsync<BadRequestException>(() =>
            client.DeleteAccountingObjectAsync(new AccountingDeleteAccountingObject.Request()))).Message);
        // A 401 status and an empty 200 body both become BadRequestException.
        api.Answer(401, "{}");
        await Assert.ThrowsAsync<BadRequestException>(() => client.LoginAsync(new AccountingLoginModel.Request("k")));
        api.Answer(200, "");
        await Assert.ThrowsAsync<BadRequestException>(() => client.LoginAsync(new AccountingLoginModel.Request("k")));
    }

    [Fact]
    public async Task A_report_layout_is_saved_numbered_and_read_back()
    {
        await using var factory = new WebApplicationFactory<Program>()
            .WithWebHostBuilder(b => b.UseSetting("ConnectionStrings:VelraNoConnection", Database));
        using var scope = factory.Services.CreateScope();
        var service = scope.ServiceProvider.GetRequiredService<IDynamicReportSettingService>();
        var child = new CreateDynamicReportSettingDto.DynamicReportSettingDataChildType { Text = "c", Values = [3] };
        await service.CreateAsync(new CreateDynamicReportSettingDto
        {
            Title = "layout-i2", ReportTitle = "r", DoctorIds = [1],
            Columns = [new() { Text = "h", Values = [1, 2], Children = [child] }],
        });
        var context = scope.ServiceProvider.GetRequiredService<VelraNo.Persistence.DataContext.ApplicationDbContext>();
        // This database is not dropped, so older rows can share the title; taking the highest id
        // picks the row made just now.
        var saved = context.DynamicReportSettings.OrderBy(x => x.Id).Last(x => x.Title == "layout-i2");
        // The saved child gets the number 1 as its id, which shows the layout's columns are
        // numbered when they are saved.
        Assert.Equal(1, saved.Columns.Single().Children.Single().Id);

        var read = await service.GetAsync(saved.Id);
        Assert.Equal([1, 2], read.Columns.Single().Values);
        Assert.Equal("c", read.Columns.Single().Children.Single().Text);

        // The update sends two new columns, and the layout then holds exactly "a" and "b", so the
        // update replaces the columns rather than adding to them.
        await service.UpdateAsync(new UpdateDynamicReportSettingDto
        {
            Id = saved.Id, Title = "layout-i2", ReportTitle = "r2", DoctorIds = [1],
            Columns = [new() { Text = "a" }, new() { Text = "b" }],
        });
        Assert.Equal(["a", "b"], (await service.GetAsync(saved.Id)).Columns.Select(x => x.Text));
        // An id of -1 matches no layout, so the update fails.
        await Assert.ThrowsAsync<BadRequestException>(() => service.UpdateAsync(new UpdateDynamicReportSettingDto { Id = -1 }));
    }

    [Fact]
    public async Task Layouts_are_listed_by_report_type_and_an_unknown_one_reads_empty()
    {
        await using var factory = new WebApplicationFactory<Program>()
            .WithWebHostBuilder(b => b.UseSetting("ConnectionStrings:VelraNoConnection", Database));
        using var scope = factory.Services.CreateScope();
        var service = scope.ServiceProvider.GetRequiredService<IDynamicReportSettingService>();
        await service.CreateAsync(new CreateDynamicReportSettingDto { Title = "select-i2-a", ReportType = DynamicReportType.Financial, Columns = [] });
        await service.CreateAsync(new CreateDynamicReportSettingDto { Title = "select-i2-b", ReportType = DynamicReportType.DynamicSalary, Columns = [] });

        var list = await service.GetSelectListAsync(DynamicReportType.Financial);
        Assert.Contains(list, x => x.Title == "select-i2-a" && x.Id > 0);
        Assert.DoesNotContain(list, x => x.Title == "select-i2-b");
        // Reading an unknown id does not throw; it returns a result whose Title is null.
        Assert.Null((await service.GetAsync(-1)).Title);
    }
}
