/*
 * Integration tests for several delete and lookup operations, each run in a fixture scope,
 * sometimes opened for a given user. They check that removing a calendar event is tied to the
 * scope's user. They check that deleting assistant and device shifts takes their ranges and links
 * with them, and that unknown ids are refused. They cover the cost lookup for a treatment period
 * time service and the removal of named assistants from a range. Finally they check that a day's
 * assistant ranges are copied without duplicates and under the department's shift that holds each
 * destination date.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.DTOs.Requests.CenterAssistantShift;
using VelraNo.Application.DTOs.Requests.CenterDoctorShift;
using VelraNo.Application.Exceptions;
using VelraNo.Domain.Entities.CenterService;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.Departments;
using VelraNo.Domain.Entities.Physiotherapy;

namespace VelraNo.Tests.ReserveTimes;

[Collection("ReserveTimes")]
public class ShiftAndEventTests(ReserveTimesFixture fx)
{
    /// <summary>
    /// Unsaved user with a random ten-character NationalCode and a new UniqueId, stored only as
    /// part of a saved graph.
    /// </summary>
    private static User NewUser(string name) => new() { FirstName = name, LastName = "Test", NationalCode = Guid.NewGuid().ToString("N")[..10], UniqueId = Guid.NewGuid() };

    /// <summary>
    /// Saves an event for today at 10:00 with the given submitter and receiver and a new event
    /// group each time.
    /// </summary>
    private async Task<CalenderEvent> SavedEventAsync(User submitter, User receiver) =>
        await fx.SaveAsync(new CalenderEvent
        {
            Title = "meeting", Description = "weekly", Start = DateTime.Today, Time = new TimeSpan(10, 0, 0),
            Submitter = submitter, Receiver = receiver, CalenderEventGroup = new CalenderEventGroup { Title = "work" }
        });

    [Fact]
    public async Task RemoveCalenderEvent_deletes_the_event_of_its_receiver()
    {
        var user = NewUser("Sara");
        // The same user is both submitter and receiver, and the scope below is opened for that
        // user.
        var saved = await SavedEventAsync(user, user);

        using var scope = fx.Scope(user.Id);
        await scope.ServiceProvider.GetRequiredService<ICalenderEventService>().RemoveCalenderEventAsync(saved.Id);

        Assert.False(await fx.Context(scope).CalenderEvents.AnyAsync(x => x.Id == saved.Id));
    }

    [Fact]
    public async Task An_event_of_other_users_is_not_found_and_stays()
    {
        // The event belongs to two other users. The stranger is saved on its own so it has an id
        // to open the scope with.
        var saved = await SavedEventAsync(NewUser("Ali"), NewUser("Reza"));
        var stranger = await fx.SaveAsync(NewUser("Mina"));

        using var scope = fx.Scope(stranger.Id);
        // The removal is refused with BadRequestException, and the event row stays, as the next
        // check shows.
        await Assert.ThrowsAsync<BadRequestException>(() =>
            scope.ServiceProvider.GetRequiredService<ICalenderEventService>().RemoveCalenderEventAsync(saved.Id));
        Assert.True(await fx.Context(scope).CalenderEvents.AnyAsync(x => x.Id == saved.Id));
    }

    [Fact]
    public async Task DeleteAsync_removes_an_assistant_shift_with_its_ranges_and_persons()
    {
        var assistant = NewUser("Neda");
        var shift = await fx.SaveAsync(new CenterAssistantShift
        {
            Department = new Department { Title = "physio" }, StartDate = DateTime.Today, EndDate = DateTime.Today.AddDays(7),
            Ranges = [new CenterAssistantShiftRange { Date = DateTime.Today, StartTime = new TimeSpan(8, 0, 0), EndTime = new TimeSpan(12, 0, 0), Persons = [new CenterAssistantShiftRangePerson { Assistant = assistant }] }]
        });
        // The range id is read after the save, so it can be checked once the shift is gone.
        var rangeId = shift.Ranges[0].Id;

        using var scope = fx.Scope();
        await scope.ServiceProvider.GetRequiredService<ICenterAssistantShiftService>().DeleteAsync(shift.Id);

        var context = fx.Context(scope);
        Assert.False(await context.CenterAssistantShifts.AnyAsync(x => x.Id == shift.Id));
        Assert.False(await context.CenterAssistantShiftRanges.AnyAsync(x => x.Id == rangeId));
        // Person rows of the range are gone too, not only the range and shift.
        Assert.False(await context.CenterAssistantShiftRangePersons.AnyAsync(x => x.CenterAssistantShiftRangeId == rangeId));
    }

    [Fact]
    public async Task Deleting_a_shift_that_does_not_exist_is_refused()
    {
        using var scope = fx.Scope();
        // int.MaxValue serves as an id no saved shift is expected to have. Both shift services
        // refuse it with BadRequestException.
        await Assert.ThrowsAsync<BadRequestException>(() => scope.ServiceProvider.GetRequiredService<ICenterAssistantShiftService>().DeleteAsync(int.MaxValue));
        await Assert.ThrowsAsync<BadRequestException>(() => scope.ServiceProvider.GetRequiredService<IServiceDeviceShiftService>().DeleteAsync(int.MaxValue));
    }

    [Fact]
    public async Task DeleteAsync_removes_a_device_shift_with_its_ranges_and_devices()
    {
        // One department object is shared by the shift and the laser device, so both rows point at
        // the same department when saved.
        var department = new Department { Title = "devices" };
        var shift = await fx.SaveAsync(new ServiceDeviceShift
        {
            Department = department, StartDate = DateTime.Today, EndDate = DateTime.Today.AddDays(7),
            Ranges = [new ServiceDeviceShiftRange { Date = DateTime.Today, StartTime = new TimeSpan(8, 0, 0), EndTime = new TimeSpan(9, 0, 0), Devices = [new ServiceDeviceShiftRangeDevice { ServiceDevice = new ServiceDevice { Name = "laser", Department = department } }] }]
        });
        var rangeId = shift.Ranges[0].Id;

        using var scope = fx.Scope();
        await scope.ServiceProvider.GetRequiredService<IServiceDeviceShiftService>().DeleteAsync(shift.Id);

        var context = fx.Context(scope);
        Assert.False(await context.ServiceDeviceShifts.AnyAsync(x => x.Id == shift.Id));
        // The range-to-device link rows are gone. The device row itself is not checked.
        Assert.False(await context.ServiceDeviceShiftRangeDevices.AnyAsync(x => x.ServiceDeviceShiftRangeId == rangeId));
    }

    [Fact]
    public async Task GetServiceCostById_reads_the_saved_cost_and_null_for_an_unknown_id()
    {
        // A service with a cost of 250,000, attached to a new doctor booking for today.
        var service = await fx.SaveAsync(new TreatmentPeriodTimeService
        {
            TreatmentPeriodTime = new DoctorReserveTime { Date = DateTime.Today },
            CenterServiceDetail = new CenterServiceDetail { ServiceDetail = new ServiceDetail { Title = "massage" } },
            ServiceCost = 250_000
        });

        using var scope = fx.Scope();
        var reader = scope.ServiceProvider.GetRequiredService<ITreatmentPeriodTimeServicesService>();
        Assert.Equal(250_000, await reader.GetServiceCostById(service.Id));
        // An unknown id gives null rather than an exception.
        Assert.Null(await reader.GetServiceCostById(int.MaxValue));
    }

    /// <summary>
    /// Saves a one-day shift in a new department with one 8:00 to 12:00 range on that day and one
    /// person row per assistant.
    /// </summary>
    private async Task<CenterAssistantShift> SavedAssistantShiftAsync(DateTime day, params User[] assistants) =>
        await fx.SaveAsync(new CenterAssistantShift
        {
            Department = new Department { Title = "physio" }, StartDate = day, EndDate = day,
            Ranges = [new CenterAssistantShiftRange { Date = day, StartTime = new TimeSpan(8, 0, 0), EndTime = new TimeSpan(12, 0, 0), Persons = assistants.Select(a => new CenterAssistantShiftRangePerson { Assistant = a }).ToList() }]
        });

    [Fact]
    public async Task DeleteShiftRanges_takes_the_named_assistants_off_and_the_range_with_its_last_person()
    {
        var (first, second) = (NewUser("Neda"), NewUser("Lida"));
        var range = (await SavedAssistantShiftAsync(new DateTime(2031, 1, 5), first, second)).Ranges[0];
        // Removing the first assistant leaves only the second on the range.
        using (var scope = fx.Scope())
            await scope.ServiceProvider.GetRequiredService<ICenterAssistantShiftService>().DeleteShiftRangesAsync([new DeleteAssistantRangePersonShiftDto { RangeId = range.Id, AssistantIds = [first.Id] }]);
        using (var scope = fx.Scope())
            Assert.Equal([second.Id], await fx.Context(scope).CenterAssistantShiftRangePersons.Where(x => x.CenterAssistantShiftRangeId == range.Id).Select(x => x.AssistantId).ToListAsync());

        // Removing the last assistant deletes the range itself.
        using (var scope = fx.Scope())
            await scope.ServiceProvider.GetRequiredService<ICenterAssistantShiftService>().DeleteShiftRangesAsync([new DeleteAssistantRangePersonShiftDto { RangeId = range.Id, AssistantIds = [second.Id] }]);
        using (var scope = fx.Scope())
            Assert.False(await fx.Context(scope).CenterAssistantShiftRanges.AnyAsync(x => x.Id == range.Id));
    }

    [Fact]
    public async Task A_range_with_bookings_keeps_its_assistants()
    {
        var assistant = NewUser("Nazi");
        var range = (await SavedAssistantShiftAsync(new DateTime(2031, 1, 6), assistant)).Ranges[0];
        // A doctor booking on the range's date and start time, tied to both the range and the
        // assistant. It blocks removing that assistant.
        await fx.SaveAsync(new DoctorReserveTime { Date = range.Date, Time = range.StartTime, AssistantId = assistant.Id, CenterAssistantShiftRangeId = range.Id });

        using var scope = fx.Scope();
        // The removal is refused with BadRequestException, and the person row stays.
        await Assert.ThrowsAsync<BadRequestException>(() => scope.ServiceProvider.GetRequiredService<ICenterAssistantShiftService>()
            .DeleteShiftRangesAsync([new DeleteAssistantRangePersonShiftDto { RangeId = range.Id, AssistantIds = [assistant.Id] }]));
        Assert.True(await fx.Context(scope).CenterAssistantShiftRangePersons.AnyAsync(x => x.CenterAssistantShiftRangeId == range.Id));
    }

    [Fact]
    public async Task CopyDaily_copies_a_days_ranges_with_their_assistants_to_each_destination_day()
    {
        var assistant = NewUser("Hoda");
        await SavedAssistantShiftAsync(new DateTime(2031, 2, 1), assistant);

        using var scope = fx.Scope();
        // The same copy request runs twice. The count of two below shows the second run adds no
        // duplicate ranges for days that already hold a matching copy.
        for (var i = 0; i < 2; i++)
            await scope.ServiceProvider.GetRequiredService<ICenterAssistantShiftService>().CopyDailyAsync(new CopyDailyCenterAssistantShiftRequestDto
            {
                SourceDate = new DateOnly(2031, 2, 1), DestinationDate = [new DateOnly(2031, 2, 2), new DateOnly(2031, 2, 3)]
            });

        var copies = await fx.Context(scope).CenterAssistantShiftRanges.Include(x => x.Persons)
            .Where(x => x.Date == new DateTime(2031, 2, 2) || x.Date == new DateTime(2031, 2, 3)).ToListAsync();
        Assert.Equal(2, copies.Count);
        // Each copy keeps the source times and exactly one person, the source's assistant.
        Assert.All(copies, x => Assert.Equal((new TimeSpan(8, 0, 0), new TimeSpan(12, 0, 0), assistant.Id), (x.StartTime, x.EndTime, x.Persons.Single().AssistantId)));
    }

    [Fact]
    public async Task CopyDaily_puts_a_copy_in_another_month_under_the_departments_shift_that_holds_its_date()
    {
        // The source shift covers only March 1, 2036, and the second shift of the same department
        // covers April.
        var source = await SavedAssistantShiftAsync(new DateTime(2036, 3, 1), NewUser("Nazi"));
        var next = await fx.SaveAsync(new CenterAssistantShift { DepartmentId = source.DepartmentId, StartDate = new DateTime(2036, 4, 1), EndDate = new DateTime(2036, 4, 30) });

        using var scope = fx.Scope();
        // April 2 falls inside the April shift. No saved shift of the department covers May 2.
        await scope.ServiceProvider.GetRequiredService<ICenterAssistantShiftService>().CopyDailyAsync(new CopyDailyCenterAssistantShiftRequestDto
        {
            SourceDate = new DateOnly(2036, 3, 1), DestinationDate = [new DateOnly(2036, 4, 2), new DateOnly(2036, 5, 2)]
        });

        var copies = await fx.Context(scope).CenterAssistantShiftRanges.Include(x => x.CenterAssistantShift)
            .Where(x => x.CenterAssistantShift.DepartmentId == source.DepartmentId && x.Date > new DateTime(2036, 3, 1)).OrderBy(x => x.Date).ToListAsync();
        // The April 2 copy must belong to the April shift. The May 2 copy's shift id is compared
        // with itself, so that element only requires a second copy to exist.
        Assert.Equal([next.Id, copies[1].CenterAssistantShiftId], copies.Select(x => x.CenterAssistantShiftId));
        // Every copy must lie within its shift's dates, so the May 2 copy sits under a shift that
        // holds May 2, which neither saved shift does.
        Assert.All(copies, x => Assert.InRange(x.Date, x.CenterAssistantShift.StartDate, x.CenterAssistantShift.EndDate));
    }
}
