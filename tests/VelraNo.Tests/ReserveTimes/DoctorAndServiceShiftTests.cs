/*
 * Drives the doctor and service shift services against the fixture's database and reads the stored
 * rows back to check them. Each test saves its own department, with its office, city, state and
 * organization chain, along with doctors or services and sometimes a ready-made shift. It then
 * calls the service in a scope for that office. Range and StoredRange build the same whole-hour
 * morning range, one as a request DTO and one as an entity. A booking saved on a range stands for
 * a booked doctor or service, which updates and deletes must not remove.
 */
using System.Globalization;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.DTOs.Requests.CenterDoctorShift;
using VelraNo.Application.DTOs.Requests.CenterServiceShift;
using VelraNo.Application.DTOs.Responses.CenterAssistantShift;
using VelraNo.Application.Exceptions;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.Departments;
using VelraNo.Domain.Entities.Physiotherapy;
using VelraNo.Domain.Entities.RecentlyAdded;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Tests.ReserveTimes;

[Collection("ReserveTimes")]
public class DoctorAndServiceShiftTests(ReserveTimesFixture fx)
{
    /// <summary>
    /// Jalali gives the Gregorian midnight of a month and day in Persian year 1413, so Jalali(1, 1)
    /// is that year's first day; the copy test uses it to place shifts on Persian month boundaries.
    /// </summary>
    private static readonly PersianCalendar Persian = new();
    private static DateTime Jalali(int month, int day) => Persian.ToDateTime(1413, month, day, 0, 0, 0, 0);
    /// <summary>
    /// Fixed day for every shift in this class; neighbouring days and months come from AddDays and
    /// AddMonths on it.
    /// </summary>
    private static readonly DateTime Day = new(2031, 6, 1);

    /// <summary>
    /// Each call saves a new department and office, and the queries below filter by that
    /// department, so rows from other tests in the collection don't match.
    /// </summary>
    private async Task<Department> SavedDepartmentAsync() => await fx.SaveAsync(new Department
    {
        Title = "clinic",
        Office = new Office { Title = "Shifts", City = new City { Name = "Ilam", State = new State { Name = "Ilam", Organization = new Organization { Name = "Health" } } } }
    });

    /// <summary>
    /// Each doctor gets a new user with a fresh UniqueId; listings show the name as first and last
    /// name joined by a space, as in "Dr Karimi".
    /// </summary>
    private async Task<Doctor> SavedDoctorAsync(string lastName) =>
        await fx.SaveAsync(new Doctor { MedicalSystemCode = "5", User = new User { FirstName = "Dr", LastName = lastName, UniqueId = Guid.NewGuid() }, Expertise = new Expertise { Title = "e" } });

    /// <summary>
    /// Hours are whole, so Range(Day, 8, 12, a, b) is 08:00 to 12:00 on Day with doctors a and b;
    /// the shift type is always Morning.
    /// </summary>
    private static CenterDoctorShiftRangeDto Range(DateTime day, int from, int to, params int[] doctorIds) => new()
    {
        Date = day, StartTime = TimeSpan.FromHours(from), EndTime = TimeSpan.FromHours(to), ShiftType = ShiftType.Morning,
        Persons = doctorIds.Select(id => new CenterDoctorShiftRangePeronDto { DoctorId = id }).ToList()
    };

    /// <summary>
    /// Entity form of Range for shifts saved straight to the database; each person carries only a
    /// DoctorId.
    /// </summary>
    private static CenterDoctorShiftRange StoredRange(DateTime day, int from, int to, params int[] doctorIds) => new()
    {
        Date = day, StartTime = TimeSpan.FromHours(from), EndTime = TimeSpan.FromHours(to), ShiftType = ShiftType.Morning,
        Persons = doctorIds.Select(id => new CenterDoctorShiftRangePeron { DoctorId = id }).ToList()
    };

    /// <summary>
    /// Ids are sorted ascending before joining, so ids 9 and 4 give "4,9" whatever order the rows
    /// came back in.
    /// </summary>
    private static string Doctors(CenterDoctorShiftRange range) => string.Join(",", range.Persons.Select(p => p.DoctorId).Order());

    private ICenterDoctorShiftService DoctorShifts(IServiceScope scope) => scope.ServiceProvider.GetRequiredService<ICenterDoctorShiftService>();

    [Fact]
    public async Task A_doctor_shift_is_added_listed_with_its_doctors_read_by_doctor_and_deleted()
    {
        var department = await SavedDepartmentAsync();
        var (first, second) = (await SavedDoctorAsync("Karimi"), await SavedDoctorAsync("Rahimi"));
        // Scope with user id 0 for the department's office; every call in this test shares it.
        using var scope = fx.Scope(0, department.OfficeId);
        var shifts = DoctorShifts(scope);

        // Two-day shift: day one 08 to 12 with both doctors, day two 14 to 18 with the second
        // alone.
        var added = await shifts.AddAsync(new AddCenterDoctorShiftDto
        {
            DepartmentId = department.Id, StartDate = Day, EndDate = Day.AddDays(1),
            Ranges = [Range(Day, 8, 12, first.Id, second.Id), Range(Day.AddDays(1), 14, 18, second.Id)]
        });

        // The query spans both days, and Single requires the added shift to be the only one listed
        // for the department.
        var listed = (await shifts.GetAsync(new GetCenterAssistantShiftParams { DepartmentId = department.Id, StartDate = Day, EndDate = Day.AddDays(1) })).Single();
        Assert.Equal(added.Id, listed.Id);
        // Ranges are sorted by date and persons by doctor id; each person carries the doctor's
        // full name.
        Assert.Equal([(Day, 8, "Dr Karimi,Dr Rahimi"), (Day.AddDays(1), 14, "Dr Rahimi")],
            listed.Ranges.OrderBy(x => x.Date).Select(x => (x.Date, x.StartTime.Hours, string.Join(",", x.Persons.OrderBy(p => p.DoctorId).Select(p => p.DoctorFullName)))));
        // GetDoctorShiftsAsync returns only the days the given doctor is on: first has Day alone,
        // and second has both days.
        Assert.Equal([Day], (await shifts.GetDoctorShiftsAsync(new GetDoctorShiftRequest { DepartmentId = department.Id, DoctorId = first.Id, From = Day, UpTo = Day.AddDays(1) })).Select(x => x.Date));
        Assert.Equal([Day, Day.AddDays(1)], (await shifts.GetDoctorShiftsAsync(new GetDoctorShiftRequest { DepartmentId = department.Id, DoctorId = second.Id, From = Day, UpTo = Day.AddDays(1) })).Select(x => x.Date));

        await shifts.DeleteAsync(added.Id);
        // Once the shift is deleted, no range row pointing at it is found.
        Assert.False(await fx.Context(scope).CenterDoctorShiftRanges.AnyAsync(x => x.CenterDoctorShiftId == added.Id));
    }

    [Fact]
    public async Task Update_pairs_ranges_by_day_and_hours_drops_unpaired_doctors_adds_new_ranges_and_keeps_a_booked_doctor()
    {
        var department = await SavedDepartmentAsync();
        var (booked, free) = (await SavedDoctorAsync("Naderi"), await SavedDoctorAsync("Saberi"));
        // The morning range holds both doctors, and the booking on it belongs to booked; the 14 to
        // 16 range holds only free.
        var morning = StoredRange(Day, 8, 12, booked.Id, free.Id);
        morning.DoctorReserveTimes = [new DoctorReserveTime { Date = Day, DoctorId = booked.Id }];
        var shift = await fx.SaveAsync(new CenterDoctorShift { DepartmentId = department.Id, StartDate = Day, EndDate = Day.AddDays(1), Ranges = [morning, StoredRange(Day, 14, 16, free.Id)] });

        // Request ranges are paired with stored ones by date and hours: Day 08 to 12 pairs with
        // the morning range and lists booked alone, while Day+1 09 to 10 pairs with nothing.
        using (var scope = fx.Scope(0, department.OfficeId))
            await DoctorShifts(scope).UpdateAsync(new UpdateCenterDoctorShiftDto { Id = shift.Id, Ranges = [Range(Day, 8, 12, booked.Id), Range(Day.AddDays(1), 9, 10, free.Id)] });

        using (var scope = fx.Scope(0, department.OfficeId))
        {
            var ranges = await fx.Context(scope).CenterDoctorShiftRanges.Include(x => x.Persons).Where(x => x.CenterDoctorShiftId == shift.Id).OrderBy(x => x.Date).ThenBy(x => x.StartTime).ToListAsync();
            // Free has left the paired morning range, the unpaired 14 to 16 range is gone, and
            // Day+1 09 to 10 was added with free.
            Assert.Equal([(Day, 8, $"{booked.Id}"), (Day.AddDays(1), 9, $"{free.Id}")], ranges.Select(x => (x.Date, x.StartTime.Hours, Doctors(x))));
            // Sending the morning range without booked would take off a doctor who has a booking
            // there, so the update throws WarningException.
            await Assert.ThrowsAsync<WarningException>(() => DoctorShifts(scope).UpdateAsync(new UpdateCenterDoctorShiftDto { Id = shift.Id, Ranges = [Range(Day, 8, 12, free.Id)] }));
        }
    }

    [Fact]
    public async Task DeleteShiftRanges_takes_the_named_doctors_off_the_range_with_its_last_doctor_and_refuses_a_booked_range()
    {
        var department = await SavedDepartmentAsync();
        var (first, second) = (await SavedDoctorAsync("Amini"), await SavedDoctorAsync("Bahrami"));
        var bookedRange = StoredRange(Day, 14, 16, first.Id);
        bookedRange.DoctorReserveTimes = [new DoctorReserveTime { Date = Day, DoctorId = first.Id }];
        var shift = await fx.SaveAsync(new CenterDoctorShift { DepartmentId = department.Id, StartDate = Day, EndDate = Day, Ranges = [StoredRange(Day, 8, 12, first.Id, second.Id), bookedRange] });
        // Id the save gave the first range, which holds both doctors.
        var rangeId = shift.Ranges[0].Id;

        // Only first is named, so second stays on the range.
        using (var scope = fx.Scope(0, department.OfficeId))
            await DoctorShifts(scope).DeleteShiftRangesAsync([new DeleteRangePersonShiftDto { RangeId = rangeId, DoctorIds = [first.Id] }]);
        using (var scope = fx.Scope(0, department.OfficeId))
        {
            Assert.Equal([second.Id], await fx.Context(scope).CenterDoctorShiftRangePersons.Where(x => x.CenterDoctorShiftRangeId == rangeId).Select(x => x.DoctorId).ToListAsync());
            // Second is the range's last doctor, so removing him deletes the range itself.
            await DoctorShifts(scope).DeleteShiftRangesAsync([new DeleteRangePersonShiftDto { RangeId = rangeId, DoctorIds = [second.Id] }]);
        }
        using (var scope = fx.Scope(0, department.OfficeId))
        {
            Assert.False(await fx.Context(scope).CenterDoctorShiftRanges.AnyAsync(x => x.Id == rangeId));
            // The range with a booking refuses the delete with BadRequestException, and its person
            // is still there afterwards.
            await Assert.ThrowsAsync<BadRequestException>(() => DoctorShifts(scope).DeleteShiftRangesAsync([new DeleteRangePersonShiftDto { RangeId = bookedRange.Id, DoctorIds = [first.Id] }]));
            Assert.True(await fx.Context(scope).CenterDoctorShiftRangePersons.AnyAsync(x => x.CenterDoctorShiftRangeId == bookedRange.Id));
        }
    }

    [Fact]
    public async Task A_doctor_month_is_copied_on_the_same_persian_days_as_a_new_shift_or_into_the_matching_range_of_an_existing_one()
    {
        var department = await SavedDepartmentAsync();
        var (first, second) = (await SavedDoctorAsync("Jafari"), await SavedDoctorAsync("Kazemi"));
        // Source covers Persian month 1 of 1413 and has one 08 to 12 range on day 5 holding both
        // doctors.
        var source = await fx.SaveAsync(new CenterDoctorShift { DepartmentId = department.Id, StartDate = Jalali(1, 1), EndDate = Jalali(1, 31), Ranges = [StoredRange(Jalali(1, 5), 8, 12, first.Id, second.Id)] });
        // Month 3 already has a shift whose day-5 range holds only first.
        var existing = await fx.SaveAsync(new CenterDoctorShift { DepartmentId = department.Id, StartDate = Jalali(3, 1), EndDate = Jalali(3, 31), Ranges = [StoredRange(Jalali(3, 5), 8, 12, first.Id)] });

        using var scope = fx.Scope(0, department.OfficeId);
        // The copy keeps the Persian day of the month, so day 5 of month 1 lands on day 5 of
        // months 2 and 3.
        await DoctorShifts(scope).CopyAsync(new CopyCenterDoctorShiftRequestDto { SourceShiftId = source.Id, PersianYear = 1413, DestinationMonths = [2, 3] });

        var copies = await fx.Context(scope).CenterDoctorShifts.Include(x => x.Ranges).ThenInclude(x => x.Persons)
            .Where(x => x.DepartmentId == department.Id && x.Id != source.Id).OrderBy(x => x.StartDate).ToListAsync();
        var expected = $"{first.Id},{second.Id}";
        // Month 2 gets a new shift starting on its first day; month 3 keeps its single range and
        // has second added to it, so both copies end up with first and second.
        Assert.Equal([(Jalali(2, 1), Jalali(2, 5), expected), (Jalali(3, 1), Jalali(3, 5), expected)], copies.Select(x => (x.StartDate, x.Ranges.Single().Date, Doctors(x.Ranges.Single()))));
        // The month-3 result is the existing shift, so no second shift was made for that month.
        Assert.Equal(existing.Id, copies[1].Id);
    }

    [Fact]
    public async Task BulkCopyDaily_copies_a_days_ranges_with_their_doctors_and_adds_only_missing_doctors_to_a_matching_range()
    {
        var department = await SavedDepartmentAsync();
        var (first, second) = (await SavedDoctorAsync("Hosseini"), await SavedDoctorAsync("Moradi"));
        // Three-day shift: Day has both doctors, Day+2 has first only, and Day+1 has no range.
        var shift = await fx.SaveAsync(new CenterDoctorShift { DepartmentId = department.Id, StartDate = Day, EndDate = Day.AddDays(2), Ranges = [StoredRange(Day, 8, 12, first.Id, second.Id), StoredRange(Day.AddDays(2), 8, 12, first.Id)] });
        // Next covers three days a month later and has no ranges.
        var next = await fx.SaveAsync(new CenterDoctorShift { DepartmentId = department.Id, StartDate = Day.AddMonths(1), EndDate = Day.AddMonths(1).AddDays(2) });

        using var scope = fx.Scope(0, department.OfficeId);
        // The destinations are Day+1 (inside shift, no range), Day+2 (a matching 08 to 12 range
        // with first), a day inside next, and a day two months on that no saved shift covers.
        await DoctorShifts(scope).BulkCopyDailyAsync([new CopyDailyCenterDoctorShiftRequestDto { SourceDate = DateOnly.FromDateTime(Day), DestinationDate = [DateOnly.FromDateTime(Day.AddDays(1)), DateOnly.FromDateTime(Day.AddDays(2)), DateOnly.FromDateTime(Day.AddMonths(1).AddDays(1)), DateOnly.FromDateTime(Day.AddMonths(2))] }]);

        var ranges = await fx.Context(scope).CenterDoctorShiftRanges.Include(x => x.Persons).Where(x => x.CenterDoctorShiftId == shift.Id).OrderBy(x => x.Date).ToListAsync();
        // The shift now has exactly one range on each of its three days: Day+1 got a copy, and
        // Day+2 kept its single range with second added.
        Assert.Equal([Day, Day.AddDays(1), Day.AddDays(2)], ranges.Select(x => x.Date));
        Assert.All(ranges, x => Assert.Equal($"{first.Id},{second.Id}", Doctors(x)));
        var all = await fx.Context(scope).CenterDoctorShiftRanges.Include(x => x.CenterDoctorShift).Where(x => x.CenterDoctorShift.DepartmentId == department.Id).OrderBy(x => x.Date).ToListAsync();
        // Sorted by date, the fourth range of the department is the copy placed in next.
        Assert.Equal((Day.AddMonths(1).AddDays(1), next.Id), (all[3].Date, all[3].CenterDoctorShiftId));
        // Every range, including any made for the two-months-later date, lies within its own
        // shift's start and end dates.
        Assert.All(all, x => Assert.InRange(x.Date, x.CenterDoctorShift.StartDate, x.CenterDoctorShift.EndDate));
    }

    /// <summary>
    /// Only the device is tied to the department; both service details are saved with just a title.
    /// </summary>
    private async Task<(Department, ServiceDetail, ServiceDetail, ServiceDevice)> SavedServicesAsync()
    {
        var department = await SavedDepartmentAsync();
        var device = await fx.SaveAsync(new ServiceDevice { Name = "laser", DepartmentId = department.Id });
        return (department, await fx.SaveAsync(new ServiceDetail { Title = "hair removal" }), await fx.SaveAsync(new ServiceDetail { Title = "peeling" }), device);
    }

    /// <summary>
    /// Service ranges built here are always Evening.
    /// </summary>
    private static CenterServiceShiftRangeDto ServiceRange(DateTime day, int from, int to, params CenterServiceShiftRangeServiceDto[] services) => new()
    {
        Date = day, StartTime = TimeSpan.FromHours(from), EndTime = TimeSpan.FromHours(to), ShiftType = ShiftType.Evening, Services = [.. services]
    };

    [Fact]
    public async Task A_service_shift_is_added_listed_with_its_services_and_devices_and_deleted()
    {
        var (department, laser, peeling, device) = await SavedServicesAsync();
        using var scope = fx.Scope(0, department.OfficeId);
        var shifts = scope.ServiceProvider.GetRequiredService<ICenterServiceShiftService>();

        // Day one is hair removal on the laser device, and day two is peeling with no device.
        var added = await shifts.AddAsync(new CreateCenterServiceShiftDto
        {
            Name = "beauty", DepartmentId = department.Id, StartDate = Day, EndDate = Day.AddDays(1),
            Ranges = [ServiceRange(Day, 8, 12, new CenterServiceShiftRangeServiceDto { ServiceDetailId = laser.Id, ServiceDeviceId = device.Id }), ServiceRange(Day.AddDays(1), 14, 18, new CenterServiceShiftRangeServiceDto { ServiceDetailId = peeling.Id })]
        });

        var listed = (await shifts.GetAsync(new GetCenterServiceShiftParams { DepartmentId = department.Id, StartDate = Day, EndDate = Day.AddDays(1) })).Single();
        Assert.Equal((added.Id, "beauty"), (listed.Id, listed.Name));
        // A service with no device lists a null device name.
        Assert.Equal([(Day, 8, ShiftType.Evening, "hair removal", "laser"), (Day.AddDays(1), 14, ShiftType.Evening, "peeling", (string)null)],
            listed.Ranges.OrderBy(x => x.Date).Select(x => (x.Date, x.StartTime.Hours, x.ShiftType, x.Services.Single().ServiceDetailTitle, x.Services.Single().ServiceDeviceName)));

        await shifts.DeleteAsync(added.Id);
        Assert.False(await fx.Context(scope).CenterServiceShiftRanges.AnyAsync(x => x.CenterServiceShiftId == added.Id));
    }

    [Fact]
    public async Task A_service_shift_update_changes_the_paired_ranges_services_adds_new_ranges_and_keeps_a_booked_service()
    {
        var (department, laser, peeling, _) = await SavedServicesAsync();
        // One stored Day 08 to 12 range offering laser, with a booking of laser on it and no shift
        // type set.
        var shift = await fx.SaveAsync(new CenterServiceShift
        {
            Name = "beauty", DepartmentId = department.Id, StartDate = Day, EndDate = Day.AddDays(1),
            Ranges = [new CenterServiceShiftRange { Date = Day, StartTime = TimeSpan.FromHours(8), EndTime = TimeSpan.FromHours(12), Services = [new() { ServiceDetailId = laser.Id }],
                ServiceReserveTimes = [new DoctorReserveTime { Date = Day, ServiceDetailId = laser.Id }] }]
        });
        var (keepLaser, addPeeling) = (new CenterServiceShiftRangeServiceDto { ServiceDetailId = laser.Id }, new CenterServiceShiftRangeServiceDto { ServiceDetailId = peeling.Id });

        // Day 08 to 12 pairs with the stored range and now lists laser and peeling; Day+1 09 to 10
        // is new.
        using (var scope = fx.Scope(0, department.OfficeId))
            await scope.ServiceProvider.GetRequiredService<ICenterServiceShiftService>().UpdateAsync(new UpdateCenterServiceShiftDto { Id = shift.Id, Ranges = [ServiceRange(Day, 8, 12, keepLaser, addPeeling), ServiceRange(Day.AddDays(1), 9, 10, addPeeling)] });

        using (var scope = fx.Scope(0, department.OfficeId))
        {
            var ranges = await fx.Context(scope).CenterServiceShiftRanges.Include(x => x.Services).Where(x => x.CenterServiceShiftId == shift.Id).OrderBy(x => x.Date).ToListAsync();
            // The paired range gained peeling and kept laser, the new range has peeling only, and
            // both read back as Evening, which the update set.
            Assert.Equal([(Day, ShiftType.Evening, $"{laser.Id},{peeling.Id}"), (Day.AddDays(1), ShiftType.Evening, $"{peeling.Id}")],
                ranges.Select(x => (x.Date, x.ShiftType, string.Join(",", x.Services.Select(s => s.ServiceDetailId).Order()))));
            // Leaving out laser, which has a booking, makes the update throw WarningException.
            await Assert.ThrowsAsync<WarningException>(() => scope.ServiceProvider.GetRequiredService<ICenterServiceShiftService>()
                .UpdateAsync(new UpdateCenterServiceShiftDto { Id = shift.Id, Ranges = [ServiceRange(Day, 8, 12, addPeeling)] }));
        }
    }
}
