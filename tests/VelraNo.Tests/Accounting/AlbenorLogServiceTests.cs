/*
 * Checks the log service as the running application's container builds it, against the shared
 * accounting database. The first test puts a request holding only an office claim and a remote
 * address into the HTTP context accessor. It then adds two logs for a new user. The saved row must
 * take its office and IP from that request, and a search by creator and log type must return only
 * the matching row. The second test checks that the log types list follows the enum.
 */
using System.Net;
using System.Security.Claims;
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.DTOs.Requests.AlbenorLog;
using VelraNo.Domain.Entities;
using VelraNo.Persistence.DataContext;
using VelraNo.Shared.AppEnums;
using VelraNo.Shared.Common;

namespace VelraNo.Tests.Accounting;

/// <summary>The log service's jobs, through the start's container on the accounting tests' database.</summary>
[Collection("Accounting")]
public class AlbenorLogServiceTests(AccountingFixture fx)
{
    [Fact]
    public async Task A_log_of_an_anonymous_request_keeps_the_given_creator_the_center_and_the_address_and_is_found_by_its_filters()
    {
        var office = await fx.NewOfficeAsync(withToken: false);
        // The national code is ten characters of a new Guid, so each run adds a different user to
        // the shared database.
        var creator = await fx.SaveAsync(new User { FirstName = "Mina", LastName = "Sadr", NationalCode = Guid.NewGuid().ToString("N")[..10], UniqueId = Guid.NewGuid() });
        using var scope = fx.Factory.Services.CreateScope();
        // The principal holds only the office claim and no user identity, so the creator can only
        // come from the DTO.
        var request = new DefaultHttpContext { User = new ClaimsPrincipal(new ClaimsIdentity([new Claim(CustomClaimTypes.OfficeId, office.Id.ToString())])) };
        request.Connection.RemoteIpAddress = IPAddress.Parse("10.0.0.7");
        // The context is set before the service is resolved and called, so the service reads this
        // request's claim and address.
        scope.ServiceProvider.GetRequiredService<IHttpContextAccessor>().HttpContext = request;
        var service = scope.ServiceProvider.GetRequiredService<IAlbenorLogService>();

        await service.AddLogsAsync(new AddLogDto { CreatorId = creator.Id, LogType = PrilalorLogType.Login, Description = "in" });
        await service.AddLogsAsync(new AddLogDto { CreatorId = creator.Id, LogType = PrilalorLogType.LoginFailed, Description = "denied" });
        // Filtering on both description and creator keeps rows written by other tests from
        // matching.
        var row = await scope.ServiceProvider.GetRequiredService<ApplicationDbContext>().History.AsNoTracking().FirstAsync(x => x.Description == "in" && x.CreatorId == creator.Id);
        Assert.Equal((office.Id, "10.0.0.7"), (row.OfficeId, row.Ip));

        // Only LoginFailed is asked for, so the "in" login row must be filtered out and exactly
        // one row remains.
        var found = await service.GetLogsAsync(new SearchLogParams { CreatorId = creator.Id, LogTypes = [PrilalorLogType.LoginFailed], PageNumber = 1, PageSize = 10 });
        Assert.Equal(["denied"], found.List.Select(x => x.Description));
    }

    [Fact]
    public void The_log_types_are_listed_with_their_names()
    {
        using var scope = fx.Scope();
        var types = scope.ServiceProvider.GetRequiredService<IAlbenorLogService>().GetLogTypes().ToList();
        // Ids are compared in enum declaration order, so the list must cover every value once, in
        // that order, with nothing extra.
        Assert.Equal(Enum.GetValues<PrilalorLogType>().Select(x => (int)x), types.Select(x => x.Id));
        // Only the Login title is checked against its expected text.
        Assert.Equal("ورود به سیستم", types.Single(x => x.Id == (int)PrilalorLogType.Login).Title);
    }
}
