/*
 * Drives the service-device reserve-time service against devices, shift ranges and patients saved
 * through the fixture, with a fresh office for each test. Each test builds its setting with
 * SavedDeviceAsync, opens a scope for the office and the patient's user with Scope, and builds
 * booking requests with Reserve. The tests cover how the pre-schedule window is cut into visit
 * times, which requested times are accepted, and how bookings are confirmed, replaced and deleted.
 * They also cover which devices and free times are listed, how a service's duration splits into
 * device blocks, and how the device's bookings are paged.
 */
using System.Net;
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.DTOs.Requests.ReserveTime;
using VelraNo.Application.DTOs.Requests.ServiceDevice;
using VelraNo.Application.DTOs.Requests.ServiceDeviceReseveTime;
using VelraNo.Application.DTOs.Responses.ServiceDeviceReserveTime;
using VelraNo.Application.Exceptions;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.CenterService;
using VelraNo.Domain.Entities.Departments;
using VelraNo.Domain.Entities.Physiotherapy;
using VelraNo.Domain.Entities.RecentlyAdded;

namespace VelraNo.Tests.ReserveTimes;

[Collection("ReserveTimes")]
public class ServiceDeviceReserveTimeTests(ReserveTimesFixture fx)
{
    /// <summary>
    /// An office with a device taking 20-minute visits from day 08:00 to the next day 09:00, a shift range of the
    /// device on the day and a patient.
    /// </summary>
    private async Task<(Office Office, ServiceDevice Device, ServiceDeviceShiftRange Range, Patient Patient)> SavedDeviceAsync(DateTime day)
    {
        var office = await fx.SaveAsync(new Office { Title = "Physio", City = new City { Name = "Yazd", State = new State { Name = "Yazd", Organization = new Organization { Name = "Health" } } } });
        // The office id in the device name keeps device names distinct between tests.
        var device = await fx.SaveAsync(new ServiceDevice
        {
            Name = "laser " + office.Id, OfficeId = office.Id, DeliveryDurationInMinutes = 20, Department = new Department { Title = "physio", OfficeId = office.Id },
            HasPreSchedule = true, FromPreScheduleDate = day.AddHours(8), ToPreScheduleDate = day.AddDays(1).AddHours(9), MaxConcurrentCapacity = 1
        });
        // The shift has a single range, from 08:00 to 09:00 on the day, and lists only this
        // device.
        var shift = await fx.SaveAsync(new ServiceDeviceShift
        {
            DepartmentId = device.DepartmentId, StartDate = day, EndDate = day,
            Ranges = [new ServiceDeviceShiftRange { Date = day, StartTime = new TimeSpan(8, 0, 0), EndTime = new TimeSpan(9, 0, 0), Devices = [new ServiceDeviceShiftRangeDevice { ServiceDeviceId = device.Id }] }]
        });
        var patient = await fx.SaveAsync(new Patient { User = new User { FirstName = "Sara", LastName = "Test", UniqueId = Guid.NewGuid(), IsActive = true } });
        // The saved shift's only range is handed back so requests can name it by id.
        return (office, device, shift.Ranges[0], patient);
    }

    /// <summary>
    /// Opens a fixture scope for the user and office, and gives the scope's HTTP context a loopback
    /// remote address before any service from the scope runs. The null-forgiving operator assumes
    /// the fixture scope always carries an HttpContext.
    /// </summary>
    private IServiceScope Scope(Office office, int userId)
    {
        var scope = fx.Scope(userId, office.Id);
        scope.ServiceProvider.GetRequiredService<IHttpContextAccessor>().HttpContext!.Connection.RemoteIpAddress = IPAddress.Loopback;
        return scope;
    }

    /// <summary>
    /// Builds a booking for a single requested time on the given day, naming the saved device, its
    /// department, the saved range and the patient.
    /// </summary>
    private static ServiceDeviceReserveTimeDto Reserve((Office, ServiceDevice Device, ServiceDeviceShiftRange Range, Patient Patient) s, DateTime day, int hour, int minute) =>
        new() { ServiceDeviceId = s.Device.Id, DepartmentId = s.Device.DepartmentId, ServiceDeviceShiftRangeId = s.Range.Id, PatientId = s.Patient.Id, RequestDate = day, RequestTimes = [new TimeSpan(hour, minute, 0)] };

    [Fact]
    public async Task The_pre_schedule_days_are_cut_into_visits_and_a_visit_time_is_booked_confirmed_replaced_and_deleted()
    {
        var day = new DateTime(2032, 2, 10);
        var s = await SavedDeviceAsync(day);
        using var scope = Scope(s.Office, s.Patient.UserId);
        var reserves = scope.ServiceProvider.GetRequiredService<IServiceDeviceReserveTimeService>();

        // InputDate lies three days before the device's window, yet only the two days of the
        // pre-schedule window come back.
        var days = (await reserves.GetReserveTimesAsync(new GetServiceDeviceReserveTimeParams { ServiceDeviceId = s.Device.Id, InputDate = day.AddDays(-3) })).Days;
        Assert.Equal([day, day.AddDays(1)], days.Select(x => x.DateTime));
        // Each day is cut into 20-minute visits from 08:00 through 09:00 inclusive: 480, 500, 520
        // and 540 minutes after midnight, which is 08:00, 08:20, 08:40 and 09:00.
        Assert.All(days, d => Assert.Equal([480, 500, 520, 540], d.ReserveTimes.Select(x => (int)x.Time.TotalMinutes)));

        // 08:10 falls between two offered times, so it is refused. 08:20 is offered and yields a
        // single new booking id.
        await Assert.ThrowsAsync<BadRequestException>(() => reserves.ReserveTimeAsync(Reserve(s, day, 8, 10)));
        var id = (await reserves.ReserveTimeAsync(Reserve(s, day, 8, 20))).Single();
        await reserves.ConfirmReserveTimeAsync(new ConfirmReserveTimeDto { Id = id });
        // A booking that is already confirmed cannot be confirmed again.
        await Assert.ThrowsAsync<BadRequestException>(() => reserves.ConfirmReserveTimeAsync(new ConfirmReserveTimeDto { Id = id }));
        var saved = await fx.Context(scope).DoctorReserveTimes.AsNoTracking().SingleAsync(x => x.Id == id);
        // The saved row records the device, the patient, the time, the device's 20-minute length
        // as AmountOfTime, and the confirmation flag.
        Assert.Equal((s.Device.Id, s.Patient.Id, new TimeSpan(8, 20, 0), 20, true), (saved.ServiceDeviceId.Value, saved.PatientId.Value, saved.Time.Value, saved.AmountOfTime.Value, saved.IsConfirmed.Value));

        // Replacing the booking with 08:40 yields a new id. The query below then finds that new id
        // as the device's only live booking.
        var moved = (await reserves.ReplaceReserveTimeAsync(new ReplaceServiceDeviceReserveTimeDto { ReplaceToId = id, ServiceDeviceId = s.Device.Id, DepartmentId = s.Device.DepartmentId, ServiceDeviceShiftRangeId = s.Range.Id, PatientId = s.Patient.Id, RequestDate = day, RequestTimes = [new TimeSpan(8, 40, 0)] })).Single();
        // Defined once and run afresh at each ToListAsync below, this query counts the device's
        // bookings that are not marked deleted.
        var live = fx.Context(scope).DoctorReserveTimes.AsNoTracking().Where(x => x.ServiceDeviceId == s.Device.Id && !x.IsDelete);
        Assert.Equal([moved], await live.Select(x => x.Id).ToListAsync());

        await reserves.DeleteReservedTimeAsync(moved);
        Assert.Empty(await live.ToListAsync());
        // An id that has no booking is refused.
        await Assert.ThrowsAsync<BadRequestException>(() => reserves.DeleteReservedTimeAsync(-1));

        // DeleteAllReservedTimeAsync takes only a day, and here it clears the 09:00 booking made
        // just before.
        await reserves.ReserveTimeAsync(Reserve(s, day, 9, 0));
        await reserves.DeleteAllReservedTimeAsync(day);
        Assert.Empty(await live.ToListAsync());
    }

    [Fact]
    public async Task Times_not_offered_are_refused_beside_an_offered_one_and_a_refused_replacement_keeps_the_old_booking()
    {
        var day = new DateTime(2032, 2, 14);
        var s = await SavedDeviceAsync(day);
        using var scope = Scope(s.Office, s.Patient.UserId);
        var reserves = scope.ServiceProvider.GetRequiredService<IServiceDeviceReserveTimeService>();
        var two = Reserve(s, day, 8, 0);
        // 08:00 is offered but 08:10 is not. The request is refused as a whole, and the final
        // check finds only the later 08:20 booking, so neither of these times was booked.
        two.RequestTimes = [new TimeSpan(8, 0, 0), new TimeSpan(8, 10, 0)];
        await Assert.ThrowsAsync<BadRequestException>(() => reserves.ReserveTimeAsync(two));

        var id = (await reserves.ReserveTimeAsync(Reserve(s, day, 8, 20))).Single();
        // Moving the 08:20 booking to the unoffered 08:10 is refused, and the old booking must
        // remain the device's only live one.
        await Assert.ThrowsAsync<BadRequestException>(() => reserves.ReplaceReserveTimeAsync(new ReplaceServiceDeviceReserveTimeDto { ReplaceToId = id, ServiceDeviceId = s.Device.Id, DepartmentId = s.Device.DepartmentId, ServiceDeviceShiftRangeId = s.Range.Id, PatientId = s.Patient.Id, RequestDate = day, RequestTimes = [new TimeSpan(8, 10, 0)] }));
        Assert.Equal([id], await fx.Context(scope).DoctorReserveTimes.AsNoTracking().Where(x => x.ServiceDeviceId == s.Device.Id && !x.IsDelete).Select(x => x.Id).ToListAsync());
    }

    [Fact]
    public async Task A_booking_is_refused_for_a_past_day_an_unknown_patient_another_shift_or_a_guest_with_a_patient()
    {
        var day = new DateTime(2032, 2, 12);
        var s = await SavedDeviceAsync(day);
        using var scope = Scope(s.Office, s.Patient.UserId);
        var reserves = scope.ServiceProvider.GetRequiredService<IServiceDeviceReserveTimeService>();
        // A hand-made list of offered times, passed straight to ValidateAddReserveTimeAsync. Each
        // case below changes one field of an otherwise valid request.
        var times = new List<ServiceDeviceReserveTimeDetailResponse> { new() { Time = new TimeSpan(8, 0, 0) } };

        var past = Reserve(s, day, 8, 0);
        // The day before today lies in the past on whatever day the test runs.
        past.RequestDate = DateTime.Today.AddDays(-1);
        await Assert.ThrowsAsync<BadRequestException>(() => reserves.ValidateAddReserveTimeAsync(past, times));
        var stranger = Reserve(s, day, 8, 0);
        stranger.PatientId = -1;
        await Assert.ThrowsAsync<BadRequestException>(() => reserves.ValidateAddReserveTimeAsync(stranger, times));
        var otherShift = Reserve(s, day, 8, 0);
        otherShift.ServiceDeviceShiftRangeId = -1;
        await Assert.ThrowsAsync<BadRequestException>(() => reserves.ValidateAddReserveTimeAsync(otherShift, times));
        // With a patient set on the 08:00 entry the request is refused. Clearing that patient lets
        // the same request pass, so each earlier refusal came from its own changed field.
        times[0].PatientId = s.Patient.Id;
        await Assert.ThrowsAsync<BadRequestException>(() => reserves.ValidateAddReserveTimeAsync(Reserve(s, day, 8, 0), times));
        times[0].PatientId = null;
        await reserves.ValidateAddReserveTimeAsync(Reserve(s, day, 8, 0), times);

        var guest = Reserve(s, day, 8, 0);
        // A guest mobile given together with a patient id is refused. With the patient id removed
        // but no other guest details, the refusal carries the exact message checked below.
        guest.GuestMobile = "09120000000";
        await Assert.ThrowsAsync<BadRequestException>(() => reserves.ReserveTimeAsync(guest));
        guest.PatientId = null;
        Assert.Equal("لطفا تمامی اطلاعات بیمار مهمان را بصورت کامل وارد کنید", (await Assert.ThrowsAsync<BadRequestException>(() => reserves.ReserveTimeAsync(guest))).Message);
    }

    [Fact]
    public async Task The_devices_of_the_centers_shifts_are_listed_once_and_their_free_times_drop_booked_ones()
    {
        // Ten days ahead keeps the day in the future on any run.
        var day = DateTime.Today.AddDays(10);
        var s = await SavedDeviceAsync(day);
        // Adds a second range to the same shift on the next day, from 10:00 to 11:00, for the same
        // device.
        await fx.SaveAsync(new ServiceDeviceShiftRange { ServiceDeviceShiftId = s.Range.ServiceDeviceShiftId, Date = day.AddDays(1), StartTime = new TimeSpan(10, 0, 0), EndTime = new TimeSpan(11, 0, 0), Devices = [new ServiceDeviceShiftRangeDevice { ServiceDeviceId = s.Device.Id }] });
        using var scope = Scope(s.Office, s.Patient.UserId);
        var reserves = scope.ServiceProvider.GetRequiredService<IServiceDeviceReserveTimeService>();

        // Searching by part of the name within the department lists the device once, even though
        // it appears in two ranges. A name that matches no device returns an empty list.
        var devices = await reserves.GetDevicesForReserveTimeAsync(new GetDevicesForReserveTimeParams { DeviceName = "laser", DepartmentId = s.Device.DepartmentId });
        Assert.Equal([(s.Device.Id, s.Device.Name)], devices.Select(x => (x.Id, x.Name)));
        Assert.Empty(await reserves.GetDevicesForReserveTimeAsync(new GetDevicesForReserveTimeParams { DeviceName = "x-ray" }));

        // A booking saved straight to the store at 08:00 must drop that time from the day's free
        // times. The next day's free times start at its range's 10:00.
        await fx.SaveAsync(new DoctorReserveTime { OfficeId = s.Office.Id, ServiceDeviceId = s.Device.Id, PatientId = s.Patient.Id, Date = day, Time = new TimeSpan(8, 0, 0) });
        var free = await reserves.GetServiceDeviceFreeTimesAsync(new GetServiceDeviceFreeTimesParams { ServiceDeviceId = s.Device.Id });
        Assert.Equal(new TimeSpan(10, 0, 0), free.Single(x => x.Date == day.AddDays(1)).Times.First());
        Assert.DoesNotContain(new TimeSpan(8, 0, 0), free.Where(x => x.Date == day).SelectMany(x => x.Times));
    }

    [Fact]
    public async Task A_services_duration_is_cut_into_the_devices_blocks_from_the_selected_time()
    {
        var s = await SavedDeviceAsync(new DateTime(2032, 2, 14));
        // Two services of the office, one of 60 minutes and one of 50, set against the device's
        // 20-minute block.
        var detail = await fx.SaveAsync(new CenterServiceDetail { OfficeId = s.Office.Id, DeliveryDurationInMinutes = 60, ServiceDetail = new ServiceDetail { Title = "laser therapy" } });
        var odd = await fx.SaveAsync(new CenterServiceDetail { OfficeId = s.Office.Id, DeliveryDurationInMinutes = 50, ServiceDetail = new ServiceDetail { Title = "long laser" } });
        using var scope = Scope(s.Office, s.Patient.UserId);
        var reserves = scope.ServiceProvider.GetRequiredService<IServiceDeviceReserveTimeService>();

        var duration = await reserves.CalculateDurationForServiceAsync(new GetRequiredDurationForServiceDto { DeviceId = s.Device.Id, ServiceDetailId = detail.ServiceDetailId, SelectedTime = new TimeSpan(10, 0, 0) });
        // 60 minutes over 20-minute blocks gives 3 blocks, starting at the selected 10:00 and
        // stepping by 20 minutes: 10:00, 10:20 and 10:40.
        Assert.Equal(3, duration.RequiredBlocks);
        Assert.Equal([new TimeSpan(10, 0, 0), new TimeSpan(10, 20, 0), new TimeSpan(10, 40, 0)], duration.RequiredTimes);
        // 50 minutes is not a multiple of 20, and the call throws a warning.
        await Assert.ThrowsAsync<WarningException>(() => reserves.CalculateDurationForServiceAsync(new GetRequiredDurationForServiceDto { DeviceId = s.Device.Id, ServiceDetailId = odd.ServiceDetailId, SelectedTime = new TimeSpan(10, 0, 0) }));
        // An unknown device is refused as a bad request, not as a warning.
        await Assert.ThrowsAsync<BadRequestException>(() => reserves.CalculateDurationForServiceAsync(new GetRequiredDurationForServiceDto { DeviceId = -1, ServiceDetailId = detail.ServiceDetailId }));
        var slow = await fx.SaveAsync(new ServiceDevice { Name = "slow", OfficeId = s.Office.Id, DepartmentId = s.Device.DepartmentId, DeliveryDurationInMinutes = 90 });
        var unset = await fx.SaveAsync(new ServiceDevice { Name = "unset", OfficeId = s.Office.Id, DepartmentId = s.Device.DepartmentId });
        // A device block longer than the service, 90 minutes against 60, ends in a warning. So
        // does a device with no block length.
        await Assert.ThrowsAsync<WarningException>(() => reserves.CalculateDurationForServiceAsync(new GetRequiredDurationForServiceDto { DeviceId = slow.Id, ServiceDetailId = detail.ServiceDetailId, SelectedTime = TimeSpan.Zero }));
        await Assert.ThrowsAsync<WarningException>(() => reserves.CalculateDurationForServiceAsync(new GetRequiredDurationForServiceDto { DeviceId = unset.Id, ServiceDetailId = detail.ServiceDetailId, SelectedTime = TimeSpan.Zero }));
    }

    [Fact]
    public async Task A_device_without_a_pre_schedule_offers_the_whole_day_and_an_unknown_device_is_refused()
    {
        var day = new DateTime(2032, 2, 16);
        var s = await SavedDeviceAsync(day);
        // With HasPreSchedule left unset and a window that starts and ends at the day's midnight,
        // a 360-minute device is offered the whole day. 24 hours over 6-hour visits gives four
        // times, at hours 0, 6, 12 and 18.
        var allDay = await fx.SaveAsync(new ServiceDevice { Name = "tens", OfficeId = s.Office.Id, DepartmentId = s.Device.DepartmentId, FromPreScheduleDate = day, ToPreScheduleDate = day, DeliveryDurationInMinutes = 360 });
        using var scope = Scope(s.Office, s.Patient.UserId);
        var reserves = scope.ServiceProvider.GetRequiredService<IServiceDeviceReserveTimeService>();

        var days = (await reserves.GetReserveTimesAsync(new GetServiceDeviceReserveTimeParams { ServiceDeviceId = allDay.Id, InputDate = day })).Days;
        Assert.Equal([0, 6, 12, 18], days.Single().ReserveTimes.Select(x => x.Time.Hours));
        // An unknown device is refused.
        await Assert.ThrowsAsync<BadRequestException>(() => reserves.GetReserveTimesAsync(new GetServiceDeviceReserveTimeParams { ServiceDeviceId = -1 }));
    }

    [Fact]
    public async Task The_device_bookings_are_paged_in_the_asked_order_leaving_out_deleted_and_doctor_bookings()
    {
        var day = new DateTime(2032, 2, 18);
        var s = await SavedDeviceAsync(day);
        // Four rows are saved for this office: two live device bookings, one deleted device
        // booking and one booking with no device. Only the first two may be listed.
        var first = await fx.SaveAsync(new DoctorReserveTime { OfficeId = s.Office.Id, ServiceDeviceId = s.Device.Id, PatientId = s.Patient.Id, Date = day, Time = new TimeSpan(8, 0, 0) });
        var second = await fx.SaveAsync(new DoctorReserveTime { OfficeId = s.Office.Id, ServiceDeviceId = s.Device.Id, PatientId = s.Patient.Id, Date = day, Time = new TimeSpan(8, 20, 0) });
        await fx.SaveAsync(new DoctorReserveTime { OfficeId = s.Office.Id, ServiceDeviceId = s.Device.Id, Date = day, IsDelete = true });
        await fx.SaveAsync(new DoctorReserveTime { OfficeId = s.Office.Id, PatientId = s.Patient.Id, Date = day });
        using var scope = Scope(s.Office, s.Patient.UserId);
        var reserves = scope.ServiceProvider.GetRequiredService<IServiceDeviceReserveTimeService>();

        // In descending id order, the second booking, saved later, leads page 1.
        var page = (await reserves.GetServiceDeviceReserveTimes(new GetServiceDeviceReserveTimeRequest { SortExpression = "Id desc", Page = 1, PageSize = 2 })).ServiceDeviceReserveTimes;
        Assert.Equal([second.Id, first.Id], page.List.Select(x => x.Id));
        Assert.Equal((1, 2), (page.Pagination.PageNumber, page.Pagination.PageSize.Value));
        // TotalCount counts only the two listable bookings, so the page size becomes 1. Page 2 in
        // ascending id order then holds just the second booking.
        var next = (await reserves.GetServiceDeviceReserveTimes(new GetServiceDeviceReserveTimeRequest { SortExpression = "Id", Page = 2, PageSize = page.Pagination.TotalCount - 1 })).ServiceDeviceReserveTimes;
        Assert.Equal([second.Id], next.List.Select(x => x.Id));
    }
}
