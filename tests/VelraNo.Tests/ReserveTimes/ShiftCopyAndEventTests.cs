/*
 * Covers calendar events, the month copying of assistant, secretary and service shifts, and the
 * option lists of the device service. Shift dates are built in the Persian calendar through
 * Jalali, always in one fixed year that is also passed as PersianYear to each copy request, so
 * month numbers in requests and in checks line up. Each shift test saves its shift graph through
 * the fixture in a fresh office and opens a scope for that office with user id 0. It then runs the
 * copy and reads the resulting ranges back through the scope's context.
 */
using System.Globalization;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.DTOs.Requests.Calender;
using VelraNo.Application.DTOs.Requests.CenterAssistantShift;
using VelraNo.Application.DTOs.Requests.CenterSecretaryShift;
using VelraNo.Application.DTOs.Requests.CenterServiceShift;
using VelraNo.Application.Exceptions;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.Departments;
using VelraNo.Domain.Entities.RecentlyAdded;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Tests.ReserveTimes;

[Collection("ReserveTimes")]
public class ShiftCopyAndEventTests(ReserveTimesFixture fx)
{
    /// <summary>
    /// A shared calendar, used only to convert Persian dates.
    /// </summary>
    private static readonly PersianCalendar Persian = new();
    /// <summary>
    /// Returns midnight of the given Persian month and day as a DateTime; Jalali(2, 5) is the fifth
    /// day of the second Persian month.
    /// </summary>
    private static DateTime Jalali(int month, int day) => Persian.ToDateTime(1412, month, day, 0, 0, 0, 0);

    /// <summary>
    /// Builds a user without saving it. The national code takes ten hex characters of a new Guid,
    /// so users made in one test do not clash.
    /// </summary>
    private static User NewUser(string name) => new() { FirstName = name, LastName = "Test", NationalCode = Guid.NewGuid().ToString("N")[..10], UniqueId = Guid.NewGuid() };

    private async Task<Office> SavedOfficeAsync() =>
        await fx.SaveAsync(new Office { Title = "Shifts", City = new City { Name = "Ilam", State = new State { Name = "Ilam", Organization = new Organization { Name = "Health" } } } });

    [Fact]
    public async Task An_event_is_added_for_the_caller_listed_to_its_receiver_edited_and_its_groups_listed()
    {
        var user = await fx.SaveAsync(NewUser("Mitra"));
        var other = await fx.SaveAsync(NewUser("Nasim"));
        // The group title carries the user id, so it differs from groups made in other tests.
        var group = await fx.SaveAsync(new CalenderEventGroup { Title = "visits " + user.Id, BackgroundColor = "#fff" });
        using var scope = fx.Scope(user.Id);
        var events = scope.ServiceProvider.GetRequiredService<ICalenderEventService>();

        // The event is added without a receiver, and listing shows the caller as both its
        // submitter and its receiver.
        await events.AddCalenderEventAsync(new AddCalenderEventDto { Title = "call lab", Description = "results", GroupId = group.Id.ToString(), Start = new DateTime(2031, 5, 1), Time = new TimeSpan(9, 0, 0) });
        var listed = (await events.GetCalenderEvents()).Single();
        Assert.Equal(("call lab", user.Id, user.Id, group.Id), (listed.Title, listed.SubmitterId, listed.ReceiverId, listed.GroupId));

        // The edit hands the event to another user. The caller's list then comes back empty, and
        // the stored row shows the new title and receiver.
        await events.UpdateCalenderEventAsync(new EditCalenderEventDto { Id = listed.Id, Title = "call lab again", Description = "results", GroupId = group.Id.ToString(), Start = listed.Start, ReceiverId = other.Id });
        Assert.Empty(await events.GetCalenderEvents());
        var edited = await fx.Context(scope).CalenderEvents.AsNoTracking().SingleAsync(x => x.Id == listed.Id);
        Assert.Equal(("call lab again", other.Id), (edited.Title, edited.ReceiverId));
        // The group list includes the saved group together with its background colour.
        Assert.Contains(await events.GetCalenderEventGoups(), x => x.Id == group.Id && x.BackgroundColor == "#fff");

        // A user who neither submitted nor receives the event is refused when editing it.
        var stranger = await fx.SaveAsync(NewUser("Leila"));
        using var strangerScope = fx.Scope(stranger.Id);
        await Assert.ThrowsAsync<BadRequestException>(() => strangerScope.ServiceProvider.GetRequiredService<ICalenderEventService>()
            .UpdateCalenderEventAsync(new EditCalenderEventDto { Id = listed.Id, Title = "x", GroupId = group.Id.ToString() }));
    }

    [Fact]
    public async Task An_assistant_month_is_copied_to_other_months_on_the_same_days_and_a_second_copy_adds_nothing()
    {
        var office = await SavedOfficeAsync();
        var assistant = NewUser("Hoda");
        var shift = await fx.SaveAsync(new CenterAssistantShift
        {
            Department = new Department { Title = "physio", OfficeId = office.Id }, StartDate = Jalali(1, 1), EndDate = Jalali(1, 31),
            Ranges = [new CenterAssistantShiftRange { Date = Jalali(1, 5), StartTime = new TimeSpan(8, 0, 0), EndTime = new TimeSpan(12, 0, 0), Persons = [new CenterAssistantShiftRangePerson { Assistant = assistant }] }]
        });
        // The copy runs for the office alone, with user id 0.
        using var scope = fx.Scope(0, office.Id);
        var shifts = scope.ServiceProvider.GetRequiredService<ICenterAssistantShiftService>();
        // The source month is given by its date span, here the whole first month, and months 2 and
        // 3 are the destinations.
        var copy = new CopyCenterAssistantShiftRequestDto { SourceShiftDate = new() { StartDate = shift.StartDate, EndDate = shift.EndDate }, PersianYear = 1412, DestinationMonths = [2, 3] };

        // The copy is run twice, and the checks below show that the second run added no ranges.
        await shifts.CopyAsync(copy);
        await shifts.CopyAsync(copy);

        // Day 5 of months 2 and 3 each gets one range, and each range holds the original assistant
        // and no one else.
        var copies = await fx.Context(scope).CenterAssistantShiftRanges.Include(x => x.Persons).Where(x => x.Date == Jalali(2, 5) || x.Date == Jalali(3, 5)).ToListAsync();
        Assert.Equal(2, copies.Count);
        Assert.All(copies, x => Assert.Equal(assistant.Id, x.Persons.Single().AssistantId));
        // Listing the assistant over three months gives day 5 of each month in order. Over month 2
        // alone, it gives just one entry.
        Assert.Equal([Jalali(1, 5), Jalali(2, 5), Jalali(3, 5)], (await shifts.GetAssistantShiftsAsync(new GetAssistantShiftRequest { DepartmentId = shift.DepartmentId, AssistantId = assistant.Id, From = Jalali(1, 1), UpTo = Jalali(3, 31) })).Select(x => x.Date));
        Assert.Single(await shifts.GetAssistantShiftsAsync(new GetAssistantShiftRequest { DepartmentId = shift.DepartmentId, AssistantId = assistant.Id, From = Jalali(2, 1), UpTo = Jalali(2, 31) }));
        // Month 6 has no saved shift here, so copying from it is refused.
        await Assert.ThrowsAsync<BadRequestException>(() => shifts.CopyAsync(new CopyCenterAssistantShiftRequestDto { SourceShiftDate = new() { StartDate = Jalali(6, 1), EndDate = Jalali(6, 31) }, PersianYear = 1412, DestinationMonths = [7] }));
    }

    [Fact]
    public async Task A_secretary_month_is_copied_and_a_copy_into_a_month_with_the_range_adds_only_the_missing_secretary()
    {
        var office = await SavedOfficeAsync();
        var (first, second) = (NewUser("Parvin"), NewUser("Zohre"));
        var department = new Department { Title = "desk", OfficeId = office.Id };
        // Month 4 holds a range on day 10 with two secretaries. Month 5 already holds the same
        // range with only the first secretary.
        var shift = await fx.SaveAsync(new CenterSecretaryShift
        {
            Department = department, StartDate = Jalali(4, 1), EndDate = Jalali(4, 31),
            Ranges = [new CenterSecretaryShiftRange { Date = Jalali(4, 10), StartTime = new TimeSpan(8, 0, 0), EndTime = new TimeSpan(14, 0, 0), Persons = [new CenterSecretaryShiftRangePerson { Secretary = first }, new CenterSecretaryShiftRangePerson { Secretary = second }] }]
        });
        await fx.SaveAsync(new CenterSecretaryShift
        {
            DepartmentId = shift.DepartmentId, StartDate = Jalali(5, 1), EndDate = Jalali(5, 31),
            Ranges = [new CenterSecretaryShiftRange { Date = Jalali(5, 10), StartTime = new TimeSpan(8, 0, 0), EndTime = new TimeSpan(14, 0, 0), Persons = [new CenterSecretaryShiftRangePerson { SecretaryId = first.Id }] }]
        });
        using var scope = fx.Scope(0, office.Id);

        // This copy names its source shift by id, whereas the assistant copy takes a date span.
        await scope.ServiceProvider.GetRequiredService<ICenterSecretaryShiftService>().CopyAsync(new CopyCenterSecretaryShiftRequestDto { SourceShiftId = shift.Id, PersianYear = 1412, DestinationMonths = [5, 6] });

        // Day 10 of month 5 and day 10 of month 6 each end with one range. Both ranges list the
        // same two secretaries, compared after sorting by id.
        var ranges = await fx.Context(scope).CenterSecretaryShiftRanges.Include(x => x.Persons).Where(x => x.Date == Jalali(5, 10) || x.Date == Jalali(6, 10)).ToListAsync();
        Assert.Equal(2, ranges.Count);
        Assert.All(ranges, x => Assert.Equal([first.Id, second.Id], x.Persons.Select(p => p.SecretaryId).Order()));
    }

    [Fact]
    public async Task A_secretary_month_copied_into_a_month_where_another_department_has_a_shift_stays_in_its_own_department()
    {
        var office = await SavedOfficeAsync();
        var secretary = NewUser("Shahla");
        var shift = await fx.SaveAsync(new CenterSecretaryShift
        {
            Department = new Department { Title = "desk", OfficeId = office.Id }, StartDate = Jalali(9, 1), EndDate = Jalali(9, 30),
            Ranges = [new CenterSecretaryShiftRange { Date = Jalali(9, 10), StartTime = new TimeSpan(8, 0, 0), EndTime = new TimeSpan(14, 0, 0), Persons = [new CenterSecretaryShiftRangePerson { Secretary = secretary }] }]
        });
        // Month 10 already has a secretary shift, but in a second department of the same office.
        await fx.SaveAsync(new CenterSecretaryShift { Department = new Department { Title = "lab desk", OfficeId = office.Id }, StartDate = Jalali(10, 1), EndDate = Jalali(10, 30) });
        using var scope = fx.Scope(0, office.Id);

        await scope.ServiceProvider.GetRequiredService<ICenterSecretaryShiftService>().CopyAsync(new CopyCenterSecretaryShiftRequestDto { SourceShiftId = shift.Id, PersianYear = 1412, DestinationMonths = [10] });

        // The query keeps to this office and to day 10 of month 10. Exactly one range matches, and
        // it sits under the source department with the source's secretary.
        var copy = await fx.Context(scope).CenterSecretaryShiftRanges.Include(x => x.CenterSecretaryShift).Include(x => x.Persons).SingleAsync(x => x.Date == Jalali(10, 10) && x.CenterSecretaryShift.Department.OfficeId == office.Id);
        Assert.Equal((shift.DepartmentId, secretary.Id), (copy.CenterSecretaryShift.DepartmentId, copy.Persons.Single().SecretaryId));
    }

    [Fact]
    public async Task A_service_shift_copy_is_refused_without_a_source_or_into_a_month_that_has_a_shift_and_the_device_option_lists_name_each_kind()
    {
        var office = await SavedOfficeAsync();
        var department = new Department { Title = "imaging", OfficeId = office.Id };
        // Two shifts of one department, in months 7 and 8.
        var shift = await fx.SaveAsync(new CenterServiceShift { Name = "may", Department = department, StartDate = Jalali(7, 1), EndDate = Jalali(7, 30) });
        await fx.SaveAsync(new CenterServiceShift { Name = "june", DepartmentId = shift.DepartmentId, StartDate = Jalali(8, 1), EndDate = Jalali(8, 30) });
        using var scope = fx.Scope(0, office.Id);
        var devices = scope.ServiceProvider.GetRequiredService<IServiceDeviceService>();

        // An unknown source shift is refused, and so is a copy whose destinations include month 8,
        // which already has a shift.
        await Assert.ThrowsAsync<BadRequestException>(() => devices.CopyAsync(new CopyCenterServiceShiftRequestDto { SourceShiftId = -1, PersianYear = 1412, DestinationMonths = [9] }));
        await Assert.ThrowsAsync<BadRequestException>(() => devices.CopyAsync(new CopyCenterServiceShiftRequestDto { SourceShiftId = shift.Id, PersianYear = 1412, DestinationMonths = [8, 9] }));

        // The consumption unit list and the calculation type list are compared with their exact
        // ids and titles, in order.
        Assert.Equal([(1, "ثانیه"), (2, "دقیقه"), (3, "ساعت"), (4, "شات")], devices.GetConsumptionUnitTypes().Select(x => (x.Id, x.Title)));
        Assert.Equal([((int)RentalDeviceCalculationType.PerDay, "روزانه"), ((int)RentalDeviceCalculationType.PerHour, "ساعتی")], devices.GetCalculationTypes().Select(x => (x.Id, x.Title)));
    }

    [Fact]
    public async Task A_service_shift_month_is_copied_and_saved_into_other_months_on_the_same_days_with_its_services()
    {
        var office = await SavedOfficeAsync();
        // A month-1 service shift with an evening range on day 5 that offers one service.
        var shift = await fx.SaveAsync(new CenterServiceShift
        {
            Name = "laser", Department = new Department { Title = "laser", OfficeId = office.Id }, StartDate = Jalali(1, 1), EndDate = Jalali(1, 31),
            Ranges = [new CenterServiceShiftRange { Date = Jalali(1, 5), StartTime = new TimeSpan(8, 0, 0), EndTime = new TimeSpan(12, 0, 0), ShiftType = ShiftType.Evening,
                Services = [new CenterServiceShiftRangeService { ServiceDetail = new ServiceDetail { Title = "laser" } }] }]
        });
        using var scope = fx.Scope(0, office.Id);

        // The shift is copied into months 2 and 3 of the same year.
        await scope.ServiceProvider.GetRequiredService<IServiceDeviceService>().CopyAsync(new CopyCenterServiceShiftRequestDto { SourceShiftId = shift.Id, PersianYear = 1412, DestinationMonths = [2, 3] });

        // The copies are the department's other shifts, in start-date order. Each starts on day 1
        // of its month and keeps the source's name.
        var copies = await fx.Context(scope).CenterServiceShifts.Include(x => x.Ranges).ThenInclude(x => x.Services).Where(x => x.DepartmentId == shift.DepartmentId && x.Id != shift.Id).OrderBy(x => x.StartDate).ToListAsync();
        Assert.Equal([(Jalali(2, 1), "laser"), (Jalali(3, 1), "laser")], copies.Select(x => (x.StartDate, x.Name)));
        // Each copied range sits on day 5, keeps the evening type and offers the same service
        // detail as the source range.
        var service = shift.Ranges[0].Services[0].ServiceDetailId;
        Assert.Equal([(Jalali(2, 5), ShiftType.Evening, service), (Jalali(3, 5), ShiftType.Evening, service)],
            copies.Select(x => (x.Ranges.Single().Date, x.Ranges.Single().ShiftType, x.Ranges.Single().Services.Single().ServiceDetailId)));
    }
}
