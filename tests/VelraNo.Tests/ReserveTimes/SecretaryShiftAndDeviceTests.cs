/*
 * Integration tests for the secretary shift service and the service device service, run on the
 * shared ReserveTimesFixture. Each test saves an entity graph through fx.SaveAsync and opens a
 * scope. It resolves the service from that scope, calls it, and reads the result back through
 * fx.Context(scope). The cases cover cascading deletes of secretary shifts and ranges, and copying
 * a day's ranges to other days under whichever shift of the same department holds each date. They
 * also cover the refusal to delete a device used by a done service, and the default rental cost
 * calculation.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.DTOs.Requests.CenterDoctorShift;
using VelraNo.Application.DTOs.Requests.CenterSecretaryShift;
using VelraNo.Application.DTOs.Requests.CenterServiceShift;
using VelraNo.Application.DTOs.Requests.Reception;
using VelraNo.Application.Exceptions;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.CenterService;
using VelraNo.Domain.Entities.Departments;
using VelraNo.Domain.Entities.Physiotherapy;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Tests.ReserveTimes;

[Collection("ReserveTimes")]
public class SecretaryShiftAndDeviceTests(ReserveTimesFixture fx)
{
    /// <summary>
    /// Builds an unsaved user with a random ten-character NationalCode, taken from the first ten
    /// hex digits of a new Guid, and a fresh UniqueId. Users made by repeated calls therefore never
    /// share those values. The user is stored only when a graph that holds it is saved.
    /// </summary>
    private static User NewUser(string name) => new() { FirstName = name, LastName = "Test", NationalCode = Guid.NewGuid().ToString("N")[..10], UniqueId = Guid.NewGuid() };

    /// <summary>
    /// Saves a shift in its own new department, running from day to day plus two days. It has one
    /// range on day from 8:00 to 14:00, with one person row for each secretary passed in. With no
    /// secretaries the range is saved with an empty person list.
    /// </summary>
    private async Task<CenterSecretaryShift> SavedSecretaryShiftAsync(DateTime day, params User[] secretaries) =>
        await fx.SaveAsync(new CenterSecretaryShift
        {
            Department = new Department { Title = "front desk" }, StartDate = day, EndDate = day.AddDays(2),
            Ranges = [new CenterSecretaryShiftRange { Date = day, StartTime = new TimeSpan(8, 0, 0), EndTime = new TimeSpan(14, 0, 0), Persons = secretaries.Select(s => new CenterSecretaryShiftRangePerson { Secretary = s }).ToList() }]
        });

    /// <summary>
    /// Resolved from the scope passed in, so the service works on that scope's services rather than
    /// on another test step's.
    /// </summary>
    private ICenterSecretaryShiftService Secretaries(IServiceScope scope) => scope.ServiceProvider.GetRequiredService<ICenterSecretaryShiftService>();

    [Fact]
    public async Task DeleteAsync_removes_a_secretary_shift_its_ranges_and_the_secretarys_weekly_shifts()
    {
        var secretary = NewUser("Parisa");
        var shift = await SavedSecretaryShiftAsync(new DateTime(2031, 3, 1), secretary);
        // Adds a weekly SecretaryShift row for the same secretary over the shift's dates, so the
        // test can check that deleting the center shift also removes this row.
        await fx.SaveAsync(new SecretaryShift { SecretaryId = secretary.Id, DayNumber = 6, InputTime = new TimeSpan(8, 0, 0), OutputTime = new TimeSpan(14, 0, 0), StartDate = shift.StartDate, EndDate = shift.EndDate });

        using var scope = fx.Scope();
        await Secretaries(scope).DeleteAsync(shift.Id);

        var context = fx.Context(scope);
        Assert.False(await context.CenterSecretaryShifts.AnyAsync(x => x.Id == shift.Id));
        Assert.False(await context.CenterSecretaryShiftRanges.AnyAsync(x => x.CenterSecretaryShiftId == shift.Id));
        Assert.False(await context.SecretaryShifts.AnyAsync(x => x.SecretaryId == secretary.Id));
        // A second delete of the same id is refused with BadRequestException, so an id with no
        // shift behind it is an error, not a silent no-op.
        await Assert.ThrowsAsync<BadRequestException>(() => Secretaries(scope).DeleteAsync(shift.Id));
    }

    [Fact]
    public async Task DeleteShiftRanges_takes_the_named_secretaries_off_and_the_range_with_its_last_person()
    {
        var (first, second) = (NewUser("Shirin"), NewUser("Mahsa"));
        // The single range holds both secretaries, so the first removal leaves one person and the
        // second removes the last.
        var range = (await SavedSecretaryShiftAsync(new DateTime(2031, 3, 2), first, second)).Ranges.First();
        // Each call and each check runs in its own scope, so a check reads what the previous call
        // saved rather than entities still held by the calling scope.
        using (var scope = fx.Scope())
            await Secretaries(scope).DeleteShiftRangesAsync([new DeleteSecretaryRangePersonShiftDto { RangeId = range.Id, SecretaryIds = [first.Id] }]);
        using (var scope = fx.Scope())
            Assert.Equal([second.Id], await fx.Context(scope).CenterSecretaryShiftRangePersons.Where(x => x.CenterSecretaryShiftRangeId == range.Id).Select(x => x.SecretaryId).ToListAsync());

        // Removing the range's last secretary deletes the range row itself, not just its person
        // rows.
        using (var scope = fx.Scope())
            await Secretaries(scope).DeleteShiftRangesAsync([new DeleteSecretaryRangePersonShiftDto { RangeId = range.Id, SecretaryIds = [second.Id] }]);
        using (var scope = fx.Scope())
            Assert.False(await fx.Context(scope).CenterSecretaryShiftRanges.AnyAsync(x => x.Id == range.Id));
    }

    [Fact]
    public async Task BulkCopyDaily_copies_a_days_ranges_with_their_secretaries_and_adds_only_missing_people_to_a_matching_range()
    {
        var (first, second) = (NewUser("Roya"), NewUser("Tara"));
        var shift = await SavedSecretaryShiftAsync(new DateTime(2031, 4, 1), first, second);
        // A second range on April 3 has the same 8:00 to 14:00 times as the source range but holds
        // only the first secretary. It is the matching range that the copy should extend with the
        // second secretary instead of duplicating.
        await fx.SaveAsync(new CenterSecretaryShiftRange { CenterSecretaryShiftId = shift.Id, Date = new DateTime(2031, 4, 3), StartTime = new TimeSpan(8, 0, 0), EndTime = new TimeSpan(14, 0, 0), Persons = [new CenterSecretaryShiftRangePerson { SecretaryId = first.Id }] });
        // A second shift in the same department covering May, with no ranges, to receive the copy
        // whose date falls outside the source shift.
        var next = await fx.SaveAsync(new CenterSecretaryShift { DepartmentId = shift.DepartmentId, StartDate = new DateTime(2031, 5, 1), EndDate = new DateTime(2031, 5, 31) });

        using var scope = fx.Scope();
        // The destinations test four cases. April 2 gets a new range inside the source shift,
        // April 3 already has a matching range, May 2 lies inside the May shift, and no shift of
        // the department covers June 2.
        await Secretaries(scope).BulkCopyDailyAsync([new CopyDailyCenterSecretaryShiftRequestDto { SourceDate = new DateOnly(2031, 4, 1), DestinationDate = [new DateOnly(2031, 4, 2), new DateOnly(2031, 4, 3), new DateOnly(2031, 5, 2), new DateOnly(2031, 6, 2)] }]);

        var copies = await fx.Context(scope).CenterSecretaryShiftRanges.Include(x => x.Persons)
            .Where(x => x.Date == new DateTime(2031, 4, 2) || x.Date == new DateTime(2031, 4, 3)).ToListAsync();
        // Only two ranges on April 2 and 3: the April 3 range was extended, not copied alongside.
        Assert.Equal(2, copies.Count);
        // Each of those ranges ends up holding both secretaries exactly once, since the ordered
        // list must equal the two ids.
        Assert.All(copies, x => Assert.Equal([first.Id, second.Id], x.Persons.Select(p => p.SecretaryId).Order()));
        var all = await fx.Context(scope).CenterSecretaryShiftRanges.Include(x => x.CenterSecretaryShift).Where(x => x.CenterSecretaryShift.DepartmentId == shift.DepartmentId).OrderBy(x => x.Date).ToListAsync();
        // Ordered by date, the department's ranges are April 1, 2 and 3 and then May 2, so index 3
        // must be the May 2 copy and must belong to the May shift.
        Assert.Equal((new DateTime(2031, 5, 2), next.Id), (all[3].Date, all[3].CenterSecretaryShiftId));
        // No range may fall outside its own shift's dates, so a June 2 copy could not sit under
        // either saved shift.
        Assert.All(all, x => Assert.InRange(x.Date, x.CenterSecretaryShift.StartDate, x.CenterSecretaryShift.EndDate));
    }

    [Fact]
    public async Task A_device_is_deleted_unless_a_done_service_used_it()
    {
        // The free device gets a new department, and the used one shares it.
        var free = await fx.SaveAsync(new ServiceDevice { Name = "walker", Department = new Department { Title = "rental" } });
        var used = await fx.SaveAsync(new ServiceDevice { Name = "crutch", DepartmentId = free.DepartmentId });
        var user = NewUser("Omid");
        // Links the used device to a done service, saved as one graph with its reception, patient,
        // creator and service detail. This link is what makes the device's delete fail.
        await fx.SaveAsync(new DoneServiceUsedDevice { ServiceDeviceId = used.Id, DoneService = new DoneService
        {
            Reception = new Reception { Patient = new Patient { User = user }, Creator = user },
            CenterServiceDetail = new CenterServiceDetail { ServiceDetail = new ServiceDetail { Title = "rent" } }
        } });

        using var scope = fx.Scope();
        var devices = scope.ServiceProvider.GetRequiredService<IServiceDeviceService>();
        await devices.DeleteAsync(free.Id);
        // Deleting a device that a done service used is refused, and the device row stays, as the
        // last check shows.
        await Assert.ThrowsAsync<BadRequestException>(() => devices.DeleteAsync(used.Id));

        Assert.False(await fx.Context(scope).ServiceDevices.AnyAsync(x => x.Id == free.Id));
        Assert.True(await fx.Context(scope).ServiceDevices.AnyAsync(x => x.Id == used.Id));
    }

    [Fact]
    public async Task The_rental_cost_is_the_price_times_the_period_and_per_day_when_no_calculation_type_is_set()
    {
        // The price is 50,000 and no calculation type is set on the device.
        var device = await fx.SaveAsync(new ServiceDevice { Name = "wheelchair", Price = 50_000, Department = new Department { Title = "rental" } });

        using var scope = fx.Scope();
        var (cost, type) = await scope.ServiceProvider.GetRequiredService<IServiceDeviceService>()
            .CalculateRentalDeviceCostAsync(new ReceptionRentalDeviceDtoForCalculation { RentalDeviceId = device.Id, RentalPeriod = 3 });

        // 50,000 per day times a RentalPeriod of 3 gives 150,000, and the type reported for the
        // unset case is PerDay.
        Assert.Equal((150_000, RentalDeviceCalculationType.PerDay), (cost, type));
    }

    [Fact]
    public async Task CopyDaily_copies_a_days_service_shift_ranges_to_each_destination_day()
    {
        // A May service shift with one 9:00 to 11:00 range on May 1, the source day for the copy.
        var shift = await fx.SaveAsync(new CenterServiceShift
        {
            Name = "imaging", Department = new Department { Title = "imaging" }, StartDate = new DateTime(2031, 5, 1), EndDate = new DateTime(2031, 5, 31),
            Ranges = [new CenterServiceShiftRange { Date = new DateTime(2031, 5, 1), StartTime = new TimeSpan(9, 0, 0), EndTime = new TimeSpan(11, 0, 0) }]
        });
        var next = await fx.SaveAsync(new CenterServiceShift { Name = "imaging", DepartmentId = shift.DepartmentId, StartDate = new DateTime(2031, 6, 1), EndDate = new DateTime(2031, 6, 30) });

        using var scope = fx.Scope();
        // May 2 and 3 fall inside the source shift, June 2 inside the June shift, and no shift of
        // the department covers July 2.
        await scope.ServiceProvider.GetRequiredService<IServiceDeviceService>().CopyDailyAsync(new CopyDailyCenterServiceShiftRequestDto
        {
            SourceDate = new DateOnly(2031, 5, 1), DestinationDate = [new DateOnly(2031, 5, 2), new DateOnly(2031, 5, 3), new DateOnly(2031, 6, 2), new DateOnly(2031, 7, 2)]
        });

        // Under the source shift, excluding the source day itself, only the May 2 and May 3 copies
        // may exist, each with the source's times.
        var copies = await fx.Context(scope).CenterServiceShiftRanges.Where(x => x.CenterServiceShiftId == shift.Id && x.Date != new DateTime(2031, 5, 1)).ToListAsync();
        Assert.Equal([new DateTime(2031, 5, 2), new DateTime(2031, 5, 3)], copies.Select(x => x.Date).Order());
        Assert.All(copies, x => Assert.Equal((new TimeSpan(9, 0, 0), new TimeSpan(11, 0, 0)), (x.StartTime, x.EndTime)));
        var all = await fx.Context(scope).CenterServiceShiftRanges.Include(x => x.CenterServiceShift).Where(x => x.CenterServiceShift.DepartmentId == shift.DepartmentId).OrderBy(x => x.Date).ToListAsync();
        // Ordered by date, the department's ranges are May 1, 2 and 3 and then June 2, so index 3
        // must be the June 2 copy under the June shift.
        Assert.Equal((new DateTime(2031, 6, 2), next.Id), (all[3].Date, all[3].CenterServiceShiftId));
        Assert.All(all, x => Assert.InRange(x.Date, x.CenterServiceShift.StartDate, x.CenterServiceShift.EndDate));
    }
}
