/*
 * Drives the assistant reserve service end to end over a real database. Each test saves its own
 * office, department, patient and assistant, with a 20-minute visit length and a one-hour shift
 * range. It then resolves the service from a scope carrying the assistant's user and the office,
 * and books, lists, confirms, replaces and deletes visit times. Assertions filter on the ids each
 * test saved, so rows left by other tests in the shared collection don't affect them.
 */
using System.Net;
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.DTOs.Requests.AssistantReserveTime;
using VelraNo.Application.DTOs.Requests.ReserveTime;
using VelraNo.Application.Exceptions;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.Departments;
using VelraNo.Domain.Entities.RecentlyAdded;
using VelraNo.Infrastructure.Services;

namespace VelraNo.Tests.ReserveTimes;

[Collection("ReserveTimes")]
public class AssistantReserveTimeTests(ReserveTimesFixture fx)
{
    /// <summary>
    /// Every shift, range and reserve in these tests falls on this one day.
    /// </summary>
    private static readonly DateTime Day = new(2031, 8, 1);

    /// <summary>
    /// The national code and unique id come from fresh GUIDs, so each call yields a distinct user.
    /// The national code is the first 10 hex digits of a GUID.
    /// </summary>
    private static User NewUser(string name) => new() { FirstName = name, LastName = "Test", NationalCode = Guid.NewGuid().ToString("N")[..10], UniqueId = Guid.NewGuid() };

    /// <summary>
    /// An office's assistant with 20-minute visits, shifted all day 08:00-09:00 on Day, and a patient.
    /// </summary>
    private async Task<(Office Office, Department Department, User Assistant, CenterAssistantShiftRange Range, Patient Patient)> SavedAssistantShiftAsync()
    {
        // Each SaveAsync returns the saved entity with its generated id, which the following rows
        // use as foreign keys. The nested city, state and organization are saved along with the
        // office.
        var office = await fx.SaveAsync(new Office { Title = "Physio", City = new City { Name = "Qom", State = new State { Name = "Qom", Organization = new Organization { Name = "Health" } } } });
        var department = await fx.SaveAsync(new Department { Title = "physio", OfficeId = office.Id });
        var assistant = await fx.SaveAsync(NewUser("Mina"));
        // The 20-minute ServiceDeliveryDurationInMinutes is the step of every expected time list
        // below: 08:00, 08:20, 08:40, 09:00.
        await fx.SaveAsync(new AssistantDetail { AssistantId = assistant.Id, OfficeId = office.Id, ServiceDeliveryDurationInMinutes = 20 });
        await fx.SaveAsync(new AssistantDepartment { AssistantId = assistant.Id, DepartmentId = department.Id, PersonnelNumber = "7" });
        // The range's id exists only after this save, so it is read back through shift.Ranges[0].
        var shift = await fx.SaveAsync(new CenterAssistantShift
        {
            DepartmentId = department.Id, StartDate = Day, EndDate = Day,
            Ranges = [new CenterAssistantShiftRange { Date = Day, IsAllDay = true, StartTime = new TimeSpan(8, 0, 0), EndTime = new TimeSpan(9, 0, 0), Persons = [new CenterAssistantShiftRangePerson { AssistantId = assistant.Id }] }]
        });
        var patient = await fx.SaveAsync(new Patient { User = NewUser("Reza") });
        return (office, department, assistant, shift.Ranges[0], patient);
    }

    /// <summary>
    /// Gives the request built by the fixture scope a loopback remote address; the null-forgiving
    /// operator assumes that scope already set an HttpContext.
    /// </summary>
    private IServiceScope Scope(Office office, User user)
    {
        var scope = fx.Scope(user.Id, office.Id);
        scope.ServiceProvider.GetRequiredService<IHttpContextAccessor>().HttpContext!.Connection.RemoteIpAddress = IPAddress.Loopback;
        return scope;
    }

    /// <summary>
    /// Builds a request for the single time 08:minute on Day for the saved patient; for example,
    /// minute 20 gives 08:20.
    /// </summary>
    private static AssistantReserveTimeDto Reserve((Office, Department Department, User Assistant, CenterAssistantShiftRange Range, Patient Patient) s, int minute) => new()
    {
        DepartmentId = s.Department.Id, AssistantId = s.Assistant.Id, CenterAssistantShiftRangeId = s.Range.Id, PatientId = s.Patient.Id,
        RequestDate = Day, RequestTimes = [new TimeSpan(8, minute, 0)]
    };

    [Fact]
    public async Task An_assistant_shift_is_cut_into_visits_and_a_reserved_time_is_taken_once()
    {
        var s = await SavedAssistantShiftAsync();
        using var scope = Scope(s.Office, s.Assistant);
        var reserves = scope.ServiceProvider.GetRequiredService<IAssistantReserveTimeService>();

        // 08:20 is on the 20-minute grid and free, so it is booked. The same time again, and
        // 08:10, which is off the grid, are both refused with BadRequestException.
        await reserves.ReserveTimeAsync(Reserve(s, 20));
        await Assert.ThrowsAsync<BadRequestException>(() => reserves.ReserveTimeAsync(Reserve(s, 20)));
        await Assert.ThrowsAsync<BadRequestException>(() => reserves.ReserveTimeAsync(Reserve(s, 10)));
        // A guest booking at 08:40 with no patient is refused while it has only a first name, last
        // name and mobile. It is accepted once a national code is added.
        var guest = Reserve(s, 40);
        (guest.PatientId, guest.GuestFirstName, guest.GuestLastName, guest.GuestMobile) = (null, "Sara", "Guest", "09120000000");
        await Assert.ThrowsAsync<BadRequestException>(() => reserves.ReserveTimeAsync(guest));
        guest.GuestNationalCode = "0012345678";
        await reserves.ReserveTimeAsync(guest);

        // The one-hour range yields four times, with both ends listed: 480, 500, 520 and 540
        // minutes. Only the two booked times, 08:20 and 08:40, are reserved.
        var times = (await reserves.GetReserveTimesAsync(new GetAssistantReserveTimeParams { AssistantId = s.Assistant.Id, CenterAssistantShiftRangeId = s.Range.Id, InputDate = Day })).Days.Single().ReserveTimes;
        Assert.Equal([8 * 60, 8 * 60 + 20, 8 * 60 + 40, 9 * 60], times.Select(x => (int)x.Time.TotalMinutes));
        Assert.Equal([false, true, true, false], times.Select(x => x.IsReserved));
        // The free-times query for the assistant on Day returns exactly one entry, and that entry
        // is marked reserved.
        Assert.True((await reserves.GetServiceDeviceFreeTimesAsync(new GetAssistantFreeTimesParams { AssistantId = s.Assistant.Id, Date = Day })).Single().IsReserved);
        Assert.Equal([s.Assistant.Id], (await reserves.GetAssistantsForReserveTimeAsync(new GetAssistantForReserveTimeParams { DepartmentId = s.Department.Id })).Select(x => x.Id));
        // Called on the concrete class with the office passed through centerInfo. Its single day
        // reports the same booked pattern through ReservedBefore.
        var day = (await ((AssistantReserveTimeService)reserves).GetCenterAssistantFreeReserveTimes(new GetCenterFreeTimesParams { AssistantId = s.Assistant.Id, Date = Day, ShowMonthCount = 120 }, centerInfo: new(null, s.Office.Id))).Single();
        Assert.Equal([false, true, true, false], day.FreeTimes.Select(x => x.ReservedBefore));
    }

    [Fact]
    public async Task A_reserve_is_confirmed_once_and_deleted_alone_or_with_its_day()
    {
        var s = await SavedAssistantShiftAsync();
        using var scope = Scope(s.Office, s.Assistant);
        var reserves = scope.ServiceProvider.GetRequiredService<IAssistantReserveTimeService>();
        // ReserveTimeAsync returns the ids of the reserves it made; a single requested time yields
        // one id.
        var first = (await reserves.ReserveTimeAsync(Reserve(s, 0))).Single();
        // Replacing books 08:40 and 09:00 in one call. The returned ids are used below to show
        // that both rows share a group.
        var replaced = await reserves.ReplaceReserveTimeAsync(new ReplaceAssistantReserveTimeDto
        {
            DepartmentId = s.Department.Id, AssistantId = s.Assistant.Id, CenterAssistantShiftRangeId = s.Range.Id, PatientId = s.Patient.Id,
            RequestDate = Day, RequestTimes = [new TimeSpan(8, 40, 0), new TimeSpan(9, 0, 0)]
        });

        // A second confirm is refused, yet a confirmed assistant reserve can still be deleted.
        // Deleting it again throws NotFoundException.
        await reserves.ConfirmReserveTimeAsync(new ConfirmReserveTimeDto { Id = first });
        await Assert.ThrowsAsync<BadRequestException>(() => reserves.ConfirmReserveTimeAsync(new ConfirmReserveTimeDto { Id = first }));
        await reserves.DeleteReservedTimeAsync(first);
        await Assert.ThrowsAsync<NotFoundException>(() => reserves.DeleteReservedTimeAsync(first));
        // Distinct followed by SingleAsync proves both replaced rows carry one and the same
        // GroupId; NotNull shows it is set.
        var group = await fx.Context(scope).DoctorReserveTimes.Where(x => replaced.Contains(x.Id)).Select(x => x.GroupId).Distinct().SingleAsync();
        Assert.NotNull(group);

        // Deleting the whole day removes every remaining reserve of the office, including the two
        // grouped rows.
        await reserves.DeleteAllReservedTimeAsync(Day);
        Assert.False(await fx.Context(scope).DoctorReserveTimes.AnyAsync(x => x.OfficeId == s.Office.Id));
    }

    [Fact]
    public async Task An_assistant_shift_range_is_cut_into_visits_marking_the_booked_one_and_a_reserve_is_known_by_id()
    {
        var s = await SavedAssistantShiftAsync();
        // This reserve at 08:20 is written straight to the table, without the service, so the
        // listing below has to find it from the database alone.
        await fx.SaveAsync(new DoctorReserveTime { OfficeId = s.Office.Id, AssistantId = s.Assistant.Id, CenterAssistantShiftRangeId = s.Range.Id, PatientId = s.Patient.Id, Date = Day, Time = new TimeSpan(8, 20, 0) });
        var reserve = await fx.SaveAsync(new AssistantReserveTime { OfficeId = s.Office.Id, AssistantId = s.Assistant.Id, Date = Day });
        using var scope = Scope(s.Office, s.Assistant);
        // Resolves the concrete AssistantReserveTimeService from the container instead of the
        // interface.
        var reserves = scope.ServiceProvider.GetRequiredService<AssistantReserveTimeService>();

        // Pairs minutes of the day with booking state: 480, 500, 520 and 540, where only 500
        // (08:20) is taken by the row saved above. An unknown range id of -1 throws
        // NotFoundException.
        var times = await reserves.GetShiftTimesAsync(new GetCenterFreeTimesParams { AssistantId = s.Assistant.Id, CenterAssistantShiftRangeId = s.Range.Id, InputDate = Day });
        Assert.Equal([(480, false), (500, true), (520, false), (540, false)], times.Select(x => ((int)x.Time.TotalMinutes, x.IsReserved)));
        await Assert.ThrowsAsync<NotFoundException>(() => reserves.GetShiftTimesAsync(new GetCenterFreeTimesParams { AssistantId = s.Assistant.Id, CenterAssistantShiftRangeId = -1, InputDate = Day }));
        // A second range on the same day, 10:00 to 11:00, without IsAllDay. Its listing still
        // steps by 20 minutes and includes 11:00, giving 600, 620, 640 and 660.
        var timed = await fx.SaveAsync(new CenterAssistantShift
        {
            DepartmentId = s.Department.Id, StartDate = Day, EndDate = Day,
            Ranges = [new CenterAssistantShiftRange { Date = Day, StartTime = new TimeSpan(10, 0, 0), EndTime = new TimeSpan(11, 0, 0), Persons = [new CenterAssistantShiftRangePerson { AssistantId = s.Assistant.Id }] }]
        });
        var once = (await reserves.GetReserveTimesAsync(new GetAssistantReserveTimeParams { AssistantId = s.Assistant.Id, CenterAssistantShiftRangeId = timed.Ranges[0].Id, InputDate = Day })).Days.Single().ReserveTimes;
        Assert.Equal([600, 620, 640, 660], once.Select(x => (int)x.Time.TotalMinutes));

        // IsExist looks up assistant reserves by id: the one saved above is found and -1 is not.
        Assert.True(await reserves.IsExist(reserve.Id));
        Assert.False(await reserves.IsExist(-1));
    }
}
