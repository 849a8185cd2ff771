/*
 * Exercises the center service reserve service against a real database. Each test saves a fresh
 * office whose department reaches one 30-minute service through a service group, plus a 09:00 to
 * 10:30 shift range offering that service and a user. Guests are then booked into the range. The
 * tests cover how the range is cut into visits, refused double and off-grid bookings, arrival
 * through a reception, confirmation blocking single deletes, deleting a whole group, the
 * department's service list and request validation.
 */
using System.Net;
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.DTOs.Requests.CenterServiceReserveTime;
using VelraNo.Application.DTOs.Requests.ReserveTime;
using VelraNo.Application.Exceptions;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.CenterService;
using VelraNo.Domain.Entities.Departments;
using VelraNo.Domain.Entities.RecentlyAdded;
using VelraNo.Infrastructure.Services;

namespace VelraNo.Tests.ReserveTimes;

[Collection("ReserveTimes")]
public class CenterServiceReserveTimeTests(ReserveTimesFixture fx)
{
    private static readonly DateTime Day = new(2031, 7, 1);

    /// <summary>
    /// An office whose department's service group holds one 30-minute service, shifted 09:00-10:30 on Day.
    /// </summary>
    private async Task<(Office Office, Department Department, CenterServiceDetail Service, CenterServiceShiftRange Range, User User)> SavedServiceShiftAsync()
    {
        var office = await fx.SaveAsync(new Office { Title = "Imaging", City = new City { Name = "Rasht", State = new State { Name = "Gilan", Organization = new Organization { Name = "Health" } } } });
        var department = await fx.SaveAsync(new Department { Title = "sonography", OfficeId = office.Id });
        // The department is tied to the group through DepartmentServiceDetailGroup; the
        // service-list test reaches the service through this link.
        var group = await fx.SaveAsync(new ServiceDetailGroup { Name = "sono", OfficeId = office.Id, Departments = [new DepartmentServiceDetailGroup { DepartmentId = department.Id, OfficeId = office.Id }] });
        // Requests and shift ranges name the service by ServiceDetailId. The 30-minute duration
        // sets the visit grid, and 400 000 is the price expected back.
        var service = await fx.SaveAsync(new CenterServiceDetail { OfficeId = office.Id, ServiceCost = 400_000, DeliveryDurationInMinutes = 30, ServiceDetail = new ServiceDetail { Title = "abdomen sono", GroupId = group.Id } });
        var shift = await fx.SaveAsync(new CenterServiceShift
        {
            Name = "sono", DepartmentId = department.Id, StartDate = Day, EndDate = Day,
            Ranges = [new CenterServiceShiftRange { Date = Day, StartTime = new TimeSpan(9, 0, 0), EndTime = new TimeSpan(10, 30, 0), Services = [new CenterServiceShiftRangeService { ServiceDetailId = service.ServiceDetailId }] }]
        });
        var user = await fx.SaveAsync(new User { FirstName = "Leila", LastName = "Test", NationalCode = Guid.NewGuid().ToString("N")[..10], UniqueId = Guid.NewGuid() });
        return (office, department, service, shift.Ranges[0], user);
    }

    /// <summary>
    /// A guest request at 09:minute with no PatientId but all four guest fields filled, so no saved
    /// patient is needed; minute 30 gives 09:30.
    /// </summary>
    private static CenterServiceReserveTimeDto Guest((Office, Department Department, CenterServiceDetail Service, CenterServiceShiftRange Range, User) s, int minute) => new()
    {
        DepartmentId = s.Department.Id, ServiceDetailId = s.Service.ServiceDetailId, CenterServiceShiftRangeId = s.Range.Id, RequestDate = Day,
        RequestTimes = [new TimeSpan(9, minute, 0)], GuestFirstName = "Sara", GuestLastName = "Guest", GuestMobile = "09120000000", GuestNationalCode = "0012345678"
    };

    /// <summary>
    /// A request of the user in the office, from an address (the reserve's log reads it).
    /// </summary>
    private IServiceScope Scope((Office Office, Department, CenterServiceDetail, CenterServiceShiftRange, User User) s)
    {
        var scope = fx.Scope(s.User.Id, s.Office.Id);
        scope.ServiceProvider.GetRequiredService<IHttpContextAccessor>().HttpContext!.Connection.RemoteIpAddress = IPAddress.Loopback;
        return scope;
    }

    [Fact]
    public async Task A_service_shift_is_cut_into_visits_of_the_service_and_a_reserved_time_is_taken_once()
    {
        var s = await SavedServiceShiftAsync();
        using var scope = Scope(s);
        var reserves = scope.ServiceProvider.GetRequiredService<ICenterServiceReserveTimeService>();

        // 09:30 lies on the 30-minute grid and is booked. Booking it again, or booking 09:15,
        // which is off the grid, is refused.
        await reserves.ReserveTimeAsync(Guest(s, 30));
        await Assert.ThrowsAsync<BadRequestException>(() => reserves.ReserveTimeAsync(Guest(s, 30)));
        await Assert.ThrowsAsync<BadRequestException>(() => reserves.ReserveTimeAsync(Guest(s, 15)));

        // The 09:00 to 10:30 range lists 09:00, 09:30 and 10:00; 10:30, the range's end, is not
        // among them.
        var day = (await reserves.GetReserveTimesAsync(new GetCenterServiceReserveTimeParams { DepartmentId = s.Department.Id, ServiceDetailId = s.Service.ServiceDetailId, InputDate = Day })).Days.Single();
        Assert.Equal([new TimeSpan(9, 0, 0), new TimeSpan(9, 30, 0), new TimeSpan(10, 0, 0)], day.ReserveTimes.Select(x => x.Time));
        Assert.Equal([false, true, false], day.ReserveTimes.Select(x => x.IsReserved));
        Assert.Equal([false, false, false], day.ReserveTimes.Select(x => x.IsArrived));
        // The booked reserve is the office's only row, so SingleAsync yields its id. A reception
        // naming that id as QueueId is then saved at 09:30 on Day.
        var reserveId = await fx.Context(scope).DoctorReserveTimes.Where(x => x.OfficeId == s.Office.Id).Select(x => x.Id).SingleAsync();
        await fx.SaveAsync(new Reception { QueueId = reserveId, ReceptionDate = Day.AddHours(9.5), Patient = new Patient { UserId = s.User.Id }, CreatorId = s.User.Id, OfficeId = s.Office.Id });
        day = (await reserves.GetReserveTimesAsync(new GetCenterServiceReserveTimeParams { DepartmentId = s.Department.Id, ServiceDetailId = s.Service.ServiceDetailId, InputDate = Day })).Days.Single();
        Assert.Equal([false, true, false], day.ReserveTimes.Select(x => x.IsArrived)); // a reception of the reserve is its arrival
        // ReceiveTime holds the reception's date and time for the booked slot only; the other
        // slots stay null.
        Assert.Equal([null, Day.AddHours(9.5), null], day.ReserveTimes.Select(x => x.ReceiveTime));
        var free = await reserves.GetCenterServiceFreeTimesAsync(new GetCenterServiceReserveTimesParams { ServiceDetailId = s.Service.ServiceDetailId, InputDate = Day });
        // The free times leave out the booked 09:30.
        Assert.Equal([new TimeSpan(9, 0, 0), new TimeSpan(10, 0, 0)], free.Select(x => x.Time));
    }

    [Fact]
    public async Task A_confirmed_reserve_is_not_deleted_and_the_days_reserves_are_deleted_together()
    {
        var s = await SavedServiceShiftAsync();
        using var scope = Scope(s);
        var reserves = scope.ServiceProvider.GetRequiredService<ICenterServiceReserveTimeService>();
        await reserves.ReserveTimeAsync(Guest(s, 0));
        await reserves.ReserveTimeAsync(Guest(s, 30));
        // Ordering by Time makes ids[0] the 09:00 reserve and ids[1] the 09:30 one.
        var ids = await fx.Context(scope).DoctorReserveTimes.Where(x => x.OfficeId == s.Office.Id).OrderBy(x => x.Time).Select(x => x.Id).ToListAsync();

        // Once confirmed, a reserve can neither be confirmed again nor deleted on its own. The
        // unconfirmed one is deleted, leaving only the confirmed id.
        await reserves.ConfirmReserveTimeAsync(new ConfirmReserveTimeDto { Id = ids[0] });
        await Assert.ThrowsAsync<BadRequestException>(() => reserves.ConfirmReserveTimeAsync(new ConfirmReserveTimeDto { Id = ids[0] }));
        await Assert.ThrowsAsync<BadRequestException>(() => reserves.DeleteReservedTimeAsync(ids[0]));
        await reserves.DeleteReservedTimeAsync(ids[1]);
        Assert.Equal([ids[0]], await fx.Context(scope).DoctorReserveTimes.Where(x => x.OfficeId == s.Office.Id).Select(x => x.Id).ToListAsync());

        // Deleting by day still removes the confirmed reserve, leaving the office with no
        // reserves.
        await reserves.DeleteAllReservedTimeAsync(Day);
        Assert.False(await fx.Context(scope).DoctorReserveTimes.AnyAsync(x => x.OfficeId == s.Office.Id));
    }

    [Fact]
    public async Task The_services_of_a_department_are_its_service_groups_at_the_centers_cost()
    {
        var s = await SavedServiceShiftAsync();
        using var scope = Scope(s);
        var services = await scope.ServiceProvider.GetRequiredService<ICenterServiceReserveTimeService>()
            .GetServicesForReserveTimeAsync(new GetServicesForReserveTimeParams { DepartmentId = s.Department.Id });

        // The department's only listed service carries the ServiceDetail's id and title, with the
        // center's ServiceCost as a decimal price.
        Assert.Equal((s.Service.ServiceDetailId, "abdomen sono", 400_000m), (services.Single().Id, services.Single().Title, services.Single().Price));
    }

    [Fact]
    public async Task Deleting_a_queued_service_reserve_takes_its_whole_group()
    {
        var s = await SavedServiceShiftAsync();
        using var scope = Scope(s);
        // Cast to the concrete CenterServiceReserveTimeService to call DeleteQueueAsync.
        var reserves = (CenterServiceReserveTimeService)scope.ServiceProvider.GetRequiredService<ICenterServiceReserveTimeService>();
        // One request with two times, 09:00 and 09:30, makes two rows. Their order in ids is not
        // fixed, which doesn't matter because deleting either one takes both.
        var two = Guest(s, 0);
        two.RequestTimes = [new TimeSpan(9, 0, 0), new TimeSpan(9, 30, 0)];
        await reserves.ReserveTimeAsync(two);
        var ids = await fx.Context(scope).DoctorReserveTimes.Where(x => x.OfficeId == s.Office.Id).Select(x => x.Id).ToListAsync();

        await reserves.DeleteQueueAsync(ids[0]);
        Assert.False(await fx.Context(scope).DoctorReserveTimes.AnyAsync(x => ids.Contains(x.Id)));
        // The other row is already gone, and DeleteQueueAsync on it throws BadRequestException
        // rather than NotFoundException.
        await Assert.ThrowsAsync<BadRequestException>(() => reserves.DeleteQueueAsync(ids[1]));
    }

    [Fact]
    public async Task A_day_of_two_service_shift_ranges_lists_each_visit_once()
    {
        var s = await SavedServiceShiftAsync();
        // A second range, 11:00 to 12:00, in the same shift and offering the same service.
        await fx.SaveAsync(new CenterServiceShiftRange { CenterServiceShiftId = s.Range.CenterServiceShiftId, Date = Day, StartTime = new TimeSpan(11, 0, 0), EndTime = new TimeSpan(12, 0, 0), Services = [new CenterServiceShiftRangeService { ServiceDetailId = s.Service.ServiceDetailId }] });
        using var scope = Scope(s);

        var times = await scope.ServiceProvider.GetRequiredService<ICenterServiceReserveTimeService>().GetServiceShiftTimesAsync(new GetCenterServiceReserveTimesParams { ServiceDetailId = s.Service.ServiceDetailId, InputDate = Day });
        // Times from both ranges merge with no repeats: 540, 570 and 600 from the first range, and
        // 660 and 690 from the second. Order() is applied because the listing's own order is not
        // asserted.
        Assert.Equal([540, 570, 600, 660, 690], times.Select(x => (int)x.Time.TotalMinutes).Order());
    }

    [Fact]
    public async Task The_service_shift_day_lists_each_visit_with_its_guest_and_a_booking_is_checked_for_patient_service_shift_and_taken_time()
    {
        var s = await SavedServiceShiftAsync();
        using var scope = Scope(s);
        var reserves = scope.ServiceProvider.GetRequiredService<ICenterServiceReserveTimeService>();

        await reserves.ReserveTimeAsync(Guest(s, 30));
        var times = await reserves.GetServiceShiftTimesAsync(new GetCenterServiceReserveTimesParams { ServiceDetailId = s.Service.ServiceDetailId, InputDate = Day });
        // The booked 09:30 entry carries the guest's first name; the free entries carry none.
        Assert.Equal([(new TimeSpan(9, 0, 0), false, null), (new TimeSpan(9, 30, 0), true, "Sara"), (new TimeSpan(10, 0, 0), false, null)], times.Select(x => (x.Time, x.IsReserved, x.GuestFirstName)));

        // ValidateAddReserveTimeAsync is checked directly against a hand-built offered list
        // holding only 09:00. The unchanged guest request at 09:00 passes.
        var offered = new List<VelraNo.Application.DTOs.Responses.CenterServiceReserveTime.CenterServiceReserveTimeDetailResponse> { new() { Time = new TimeSpan(9, 0, 0) } };
        await reserves.ValidateAddReserveTimeAsync(Guest(s, 0), offered);
        var stranger = Guest(s, 0);
        // Each variant changes one field to -1, an id no saved patient, service or range has, and
        // each is refused with BadRequestException.
        stranger.PatientId = -1;
        await Assert.ThrowsAsync<BadRequestException>(() => reserves.ValidateAddReserveTimeAsync(stranger, offered));
        var otherService = Guest(s, 0);
        otherService.ServiceDetailId = -1;
        await Assert.ThrowsAsync<BadRequestException>(() => reserves.ValidateAddReserveTimeAsync(otherService, offered));
        var otherShift = Guest(s, 0);
        otherShift.CenterServiceShiftRangeId = -1;
        await Assert.ThrowsAsync<BadRequestException>(() => reserves.ValidateAddReserveTimeAsync(otherShift, offered));
        // Requesting 09:00 and 09:15 fails because 09:15 is not in the offered list, even though
        // 09:00 is.
        var oneNotOffered = Guest(s, 0);
        oneNotOffered.RequestTimes = [new TimeSpan(9, 0, 0), new TimeSpan(9, 15, 0)];
        await Assert.ThrowsAsync<BadRequestException>(() => reserves.ValidateAddReserveTimeAsync(oneNotOffered, offered));
        // Once the offered 09:00 entry carries a guest mobile, the same otherwise valid request
        // fails, so an entry with a guest mobile counts as taken.
        offered[0].GuestMobile = "09121234567";
        await Assert.ThrowsAsync<BadRequestException>(() => reserves.ValidateAddReserveTimeAsync(Guest(s, 0), offered));
    }
}
