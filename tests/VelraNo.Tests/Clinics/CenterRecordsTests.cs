/*
 * Runs the bank and attendance services against the "CenterRecords" fixture, with each test making
 * its own office. One test checks the order in which a bank's owner fields are set. The other
 * checks how hours are counted for an attendance longer than a day.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.DTOs.Requests.Bank;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.RecentlyAdded;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Tests.Clinics;

[Collection("CenterRecords")]
public class CenterRecordsTests(CenterRecordsFixture fx)
{
    /// <summary>
    /// Each call stores a new office with a unique title, together with the City, State and
    /// Organization chain it needs.
    /// </summary>
    private Task<Office> OfficeAsync() => fx.SaveAsync(new Office { Title = "Center " + Guid.NewGuid(),
        City = new City { Name = "Qom", State = new State { Name = "Qom", Organization = new Organization { Name = "Health" } } } });

    [Fact]
    public async Task A_bank_whose_owner_type_comes_before_its_owner_id_is_saved_for_that_owner()
    {
        var office = await OfficeAsync();
        using var scope = fx.Scope(0, office.Id);

        // The initializer sets OwnerType before OwnerId, and the saved row must still carry the
        // city as its CityId.
        var bank = await scope.ServiceProvider.GetRequiredService<IBankService>().AddAsync(new BankDto { Name = "Sepah", AccountNumber = "1", Sheba = "IR1", Branch = "b",
            OwnerType = BankOwnerType.CityBanks, OwnerId = office.CityId });

        Assert.Equal(office.CityId, (await fx.Context(scope).Banks.AsNoTracking().SingleAsync(x => x.Id == bank.Id)).CityId);
    }

    [Fact]
    public async Task An_attendance_past_a_day_reports_all_its_hours()
    {
        var office = await OfficeAsync();
        var user = await fx.SaveAsync(new User { FirstName = "Nima", LastName = "Test", UniqueId = Guid.NewGuid() });
        // The shift runs from 26 hours ago for 25 h 30 min, so it crosses a day boundary.
        var start = DateTime.Now.AddHours(-26);
        await fx.SaveAsync(new Attendance { UserId = user.Id, UserType = AppUserType.Secretary, OfficeId = office.Id, StartDateTime = start,
            EndDateTime = start.AddHours(25).AddMinutes(30), DoctorIds = [], AssistantIds = [] });
        using var scope = fx.Scope(user.Id, office.Id);

        var row = Assert.Single((await scope.ServiceProvider.GetRequiredService<IAttendanceService>().GetCenterReportAsync(new() { UserId = user.Id, PageNumber = 1, PageSize = 10 })).List);

        // 25 h 30 min is reported as 25 whole hours.
        Assert.Equal(25, row.TotalHour);
    }
}
