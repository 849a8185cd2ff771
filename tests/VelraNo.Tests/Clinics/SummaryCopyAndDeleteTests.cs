/*
 * Checks three office services against rows saved through an OfficeRecordsFixture: a month's
 * employee salary summary, copying one day's service shift ranges to other days, and deleting a
 * treatment period along with its logs. Each test first saves its office and rows, then calls the
 * services in a scope set to that office and reads the outcome back.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.DTOs.Requests.CenterServiceShift;
using VelraNo.Application.DTOs.Requests.EmployeeSalary;
using VelraNo.Application.DTOs.Requests.TreatmentPeriodLog;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.CenterService;
using VelraNo.Domain.Entities.Departments;
using VelraNo.Domain.Entities.Physiotherapy;
using VelraNo.Domain.Entities.RecentlyAdded;

namespace VelraNo.Tests.Clinics;

/// <summary>
/// An office's employee salary summary, a daily copy of its service shift and a treatment period deleted with its logs.
/// </summary>
[Collection("OfficeRecords")]
public class SummaryCopyAndDeleteTests(OfficeRecordsFixture fx)
{
    /// <summary>
    /// Saves an office with its city, state and organization.
    /// </summary>
    private Task<Office> OfficeAsync() =>
        fx.SaveAsync(new Office { Title = "Center", City = new City { Name = "Qom", State = new State { Name = "Qom", Organization = new Organization { Name = "Health" } } } });

    /// <summary>
    /// Unsaved user with the given first name and a national code of 10 characters cut from a new
    /// GUID.
    /// </summary>
    private static User NewUser(string name) => new() { FirstName = name, LastName = "Test", NationalCode = Guid.NewGuid().ToString("N")[..10], UniqueId = Guid.NewGuid() };

    [Fact]
    public async Task The_salary_summary_lists_each_employee_of_the_center_once_with_the_months_amounts()
    {
        var office = await OfficeAsync();
        var (sara, nima) = (await fx.SaveAsync(NewUser("Sara")), await fx.SaveAsync(NewUser("Nima")));
        await fx.SaveAsync(new EmployeeCenter { OfficeId = office.Id, EmployeeId = sara.Id });
        // Sara is linked to the center twice, yet the summary must list her once.
        await fx.SaveAsync(new EmployeeCenter { OfficeId = office.Id, EmployeeId = sara.Id });
        await fx.SaveAsync(new EmployeeCenter { OfficeId = office.Id, EmployeeId = nima.Id });
        // Only Sara has a salary setting for the month asked below. 100 a day over 20 worked days
        // gives the expected monthly work of 2000, and Nima, with no setting, gets 0.
        await fx.SaveAsync(new EmployeeSalarySetting { OfficeId = office.Id, EmployeeId = sara.Id, Year = 1403, Month = 7, FixedDailyAmount = 100, TotalWorkedDays = 20 });
        using var scope = fx.Scope(officeId: office.Id);

        var summary = await scope.ServiceProvider.GetRequiredService<IEmployeeSalaryService>().GetSummaryAsync(new GetEmployeeSalarySummaryRequest { Year = 1403, Month = 7 });

        // Ordering by EmployeeId != sara.Id puts Sara first, since false sorts before true, so the
        // comparison doesn't rest on the service's order.
        Assert.Equal([(sara.Id, "Sara Test", 2000L), (nima.Id, "Nima Test", 0L)], summary.List.OrderBy(x => x.EmployeeId != sara.Id).Select(x => (x.EmployeeId, x.EmployeeFullName, x.MonthlyWork)));
    }

    [Fact]
    public async Task A_days_service_shift_is_copied_with_its_services_and_listed_on_both_destination_days()
    {
        var office = await OfficeAsync();
        var department = await fx.SaveAsync(new Department { Title = "laser", OfficeId = office.Id });
        var device = await fx.SaveAsync(new ServiceDevice { Name = "diode", DepartmentId = department.Id });
        // The busy day already has an empty range in the shift, and the free day has none.
        var (from, busy, free) = (new DateTime(2031, 5, 1), new DateTime(2031, 5, 2), new DateTime(2031, 5, 3));
        var shift = await fx.SaveAsync(new CenterServiceShift
        {
            Name = "laser", DepartmentId = department.Id, StartDate = from, EndDate = new DateTime(2031, 5, 31),
            Ranges =
            [
                new CenterServiceShiftRange { Date = from, StartTime = new TimeSpan(9, 0, 0), EndTime = new TimeSpan(11, 0, 0), Services = [new CenterServiceShiftRangeService { ServiceDetail = new ServiceDetail { Title = "hair removal" }, ServiceDeviceId = device.Id }] },
                new CenterServiceShiftRange { Date = busy, StartTime = new TimeSpan(9, 0, 0), EndTime = new TimeSpan(11, 0, 0), Services = [] }
            ]
        });
        using var scope = fx.Scope(officeId: office.Id);

        // The same copy runs twice, yet each destination day must end with exactly one service, so
        // repeating the copy adds no second copy.
        for (var i = 0; i < 2; i++)
            await scope.ServiceProvider.GetRequiredService<IServiceDeviceService>().CopyDailyAsync(new CopyDailyCenterServiceShiftRequestDto
            {
                SourceDate = DateOnly.FromDateTime(from), DestinationDate = [DateOnly.FromDateTime(busy), DateOnly.FromDateTime(free)]
            });

        // The shift is still listed once for its dates and department.
        var listed = Assert.Single(await scope.ServiceProvider.GetRequiredService<ICenterServiceShiftService>().GetAsync(new() { StartDate = shift.StartDate, EndDate = shift.EndDate, DepartmentId = department.Id }));
        var detail = shift.Ranges[0].Services[0].ServiceDetailId;
        // The source day's range is left out, and each copied range carries the source's service
        // detail, its title and its device.
        Assert.Equal([(busy, detail, "hair removal", device.Id), (free, detail, "hair removal", device.Id)],
            listed.Ranges.Where(x => x.Date != from).OrderBy(x => x.Date).Select(x => Assert.Single(x.Services) is var s ? (x.Date, s.ServiceDetailId, s.ServiceDetailTitle, s.ServiceDeviceId.Value) : default));
    }

    [Fact]
    public async Task A_treatment_period_with_logs_is_deleted_with_them()
    {
        var office = await OfficeAsync();
        var writer = await fx.SaveAsync(NewUser("Mina"));
        var period = await fx.SaveAsync(new TreatmentPeriod
        {
            OfficeId = office.Id, Title = "knee", Patient = new Patient { User = NewUser("Kian") },
            InsuranceContract = new InsuranceContract { MainCenterTariff = new CenterTariff { Title = "Base" }, StartDate = DateTime.Today, EndDate = DateTime.Today.AddYears(1) }
        });
        // The logs are written as Mina's user in the office.
        using var scope = fx.Scope(writer.Id, office.Id);
        var logs = scope.ServiceProvider.GetRequiredService<ITreatmentPeriodLogService>();
        await logs.AddAsync(new AddTreatmentPeriodLogDto { Text = "first", TreatmentPeriodId = period.Id });
        await logs.AddAsync(new AddTreatmentPeriodLogDto { Text = "second", TreatmentPeriodId = period.Id });

        // Deleting the period with two logs must remove the period and every one of its logs.
        await scope.ServiceProvider.GetRequiredService<ITreatmentPeriodService>().DeleteAsync(period.Id);

        var context = fx.Context(scope);
        Assert.False(await context.TreatmentPeriods.AnyAsync(x => x.Id == period.Id));
        Assert.False(await context.TreatmentPeriodLogs.AnyAsync(x => x.TreatmentPeriodId == period.Id));
    }
}
