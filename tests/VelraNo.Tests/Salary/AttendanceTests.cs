/*
 * Tests the attendance service's shift lifecycle for a user acting as a Secretary. Scope opens a
 * fixture request scope for a user and office, then writes a bearer token carrying the user type
 * into that request's Authorization header. The test starts a shift, sees a second start that day
 * refused, and lists the shift for today. It then has another user's close refused, closes it as
 * the owner, sees a repeat close refused, and reads the closed shift back from the center report.
 */
using System.IdentityModel.Tokens.Jwt;
using System.Security.Claims;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Exceptions;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Tests.Salary;

[Collection("Salary")]
public class AttendanceTests(SalaryFixture fx)
{
    /// <summary>
    /// A request of the user in the office, whose token names the user type (the Actor claim the
    /// service reads from the Authorization header).
    /// </summary>
    private IServiceScope Scope(int userId, int officeId)
    {
        var scope = fx.Scope(userId, officeId);
        // The only claim is Actor, set to the name of AppUserType.Secretary.
        var token = new JwtSecurityTokenHandler().WriteToken(new JwtSecurityToken(claims: [new Claim(ClaimTypes.Actor, nameof(AppUserType.Secretary))]));
        // The header is written onto the HttpContext that the scope's IHttpContextAccessor already
        // holds, so the service reads it during this same request.
        scope.ServiceProvider.GetRequiredService<IHttpContextAccessor>().HttpContext.Request.Headers.Authorization = "Bearer " + token;
        return scope;
    }

    [Fact]
    public async Task Shift_is_started_once_a_day_listed_and_closed_only_by_its_owner_once()
    {
        var office = await fx.NewOfficeAsync();
        var user = await fx.SaveAsync(SalaryFixture.NewUser("Shirin"));
        var other = await fx.SaveAsync(SalaryFixture.NewUser("Mahsa"));

        using var scope = Scope(user.Id, office.Id);
        var service = scope.ServiceProvider.GetRequiredService<IAttendanceService>();
        var shift = await service.StartAsync(new() { DoctorIds = [1] });
        // A second start on the same day is refused, even with an empty request.
        await Assert.ThrowsAsync<BadRequestException>(() => service.StartAsync(new()));
        // Listing today for Secretary returns exactly the shift just started.
        Assert.Equal(shift.Id, Assert.Single(await service.GetAsync(DateTime.Today, DateTime.Today, AppUserType.Secretary)).Id);

        using (var otherScope = Scope(other.Id, office.Id))
            await Assert.ThrowsAsync<BadRequestException>(() => otherScope.ServiceProvider.GetRequiredService<IAttendanceService>().EndAsync(shift.Id));
        using var ownerAgain = Scope(user.Id, office.Id); // the request's user is ambient: the owner's again
        await service.EndAsync(shift.Id);
        // A shift that is already closed cannot be closed again.
        await Assert.ThrowsAsync<BadRequestException>(() => service.EndAsync(shift.Id));

        // Filtering the report by the owner's UserId gives the one closed shift.
        var row = Assert.Single((await service.GetCenterReportAsync(new() { UserId = user.Id, PageNumber = 1, PageSize = 10 })).List);
        // The full name joins the first name with "Test", the last name that SalaryFixture.NewUser
        // appears to give.
        Assert.Equal(("Shirin Test", AppUserType.Secretary), (row.FullName, row.UserType));
        // The report row keeps the DoctorIds that were passed when the shift was started.
        Assert.Equal([1], row.DoctorIds);
        Assert.NotNull(row.EndDateTime);
    }
}
