/*
 * Tests the doctor reserve-time service on one saved doctor day: an office with 20-minute visit
 * spacing, a department, a doctor with 20-minute visits, a one-range shift from 08:00 to 09:00 on
 * Day, and a patient. The tests list the offered days and times, then book, confirm and delete.
 * They also cover blocked days, full days, a range's own spacing and double booking. Each test
 * works in a scope of the doctor's user for the office, with a loopback remote address set on its
 * request.
 */
using System.Net;
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.DTOs.Requests.ReserveTime;
using VelraNo.Application.Exceptions;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.Departments;
using VelraNo.Domain.Entities.RecentlyAdded;
using VelraNo.Services.Dto.Requests;

namespace VelraNo.Tests.ReserveTimes;

[Collection("ReserveTimes")]
public class ReserveTimeTests(ReserveTimesFixture fx)
{
    private static readonly DateTime Day = new(2031, 9, 1);

    /// <summary>
    /// An office with 20-minute visits, a doctor shifted 08:00-09:00 on Day, and a patient.
    /// </summary>
    private async Task<(Office Office, Department Department, Doctor Doctor, CenterDoctorShiftRange Range, Patient Patient)> SavedDoctorDayAsync()
    {
        var office = await fx.SaveAsync(new Office { Title = "Clinic", City = new City { Name = "Qom", State = new State { Name = "Qom", Organization = new Organization { Name = "Health" } } } });
        // Both this spacing and the doctor's visit length are 20 minutes, so the offered slots
        // fall every 20 minutes.
        await fx.SaveAsync(new CenterSetting { OfficeId = office.Id, TimeBetweenTwoVisit = TimeSpan.FromMinutes(20) });
        var department = await fx.SaveAsync(new Department { Title = "general", OfficeId = office.Id });
        var doctor = await fx.SaveAsync(new Doctor { MedicalSystemCode = "9", DurationOfVisit = 20, User = new User { FirstName = "Dr", LastName = "Amini", UniqueId = Guid.NewGuid() }, Expertise = new Expertise { Title = "e" } });
        var shift = await fx.SaveAsync(new CenterDoctorShift
        {
            DepartmentId = department.Id, StartDate = Day, EndDate = Day,
            Ranges = [new CenterDoctorShiftRange { Date = Day, StartTime = new TimeSpan(8, 0, 0), EndTime = new TimeSpan(9, 0, 0), Persons = [new CenterDoctorShiftRangePeron { DoctorId = doctor.Id }] }]
        });
        var patient = await fx.SaveAsync(new Patient { User = new User { FirstName = "Reza", LastName = "Test", UniqueId = Guid.NewGuid() } });
        return (office, department, doctor, shift.Ranges[0], patient);
    }

    /// <summary>
    /// Asks for the doctor's days around Day within the department, with no range given.
    /// </summary>
    private static GetDoctorReserveTimeParamsV2 DayOf((Office, Department Department, Doctor Doctor, CenterDoctorShiftRange, Patient) s) =>
        new() { DoctorId = s.Doctor.Id, DepartmentId = s.Department.Id, InputDate = Day };

    private IServiceScope Scope(Office office, int userId)
    {
        var scope = fx.Scope(userId, office.Id);
        scope.ServiceProvider.GetRequiredService<IHttpContextAccessor>().HttpContext!.Connection.RemoteIpAddress = IPAddress.Loopback;
        return scope;
    }

    [Fact]
    public async Task A_doctor_day_is_cut_into_the_center_visits_and_a_booked_time_is_listed_confirmed_once_and_deleted_alone_or_with_the_day()
    {
        var s = await SavedDoctorDayAsync();
        using var scope = Scope(s.Office, s.Doctor.UserId);
        var reserves = scope.ServiceProvider.GetRequiredService<IReserveTimeService>();

        var days = (await reserves.GetDoctorReserveTimeV2Async(DayOf(s), new BaseCenterDto(null, s.Office.Id))).Days;
        // For InputDate Day the listing holds Day-2, Day-1 and Day.
        Assert.Equal([Day.AddDays(-2), Day.AddDays(-1), Day], days.Select(x => x.Date));
        // The two earlier days have no shift, so each holds a single entry that can't be booked.
        Assert.All(days.Take(2), x => Assert.False(x.ReserveTimes.Single().EnableReserve));
        // The 08:00 to 09:00 range cut every 20 minutes gives 480, 500 and 520 minutes; no
        // bookable slot is offered at 09:00.
        Assert.Equal([8 * 60, 8 * 60 + 20, 8 * 60 + 40], days[2].ReserveTimes.Where(x => x.EnableReserve).Select(x => (int)x.DateTime.TimeOfDay.TotalMinutes));

        var reserve = new ReserveTimeDto { DoctorId = s.Doctor.Id, DepartmentId = s.Department.Id, CenterDoctorShiftRangeId = s.Range.Id, PatientId = s.Patient.Id, RequestDate = Day, RequestTimes = [new TimeSpan(8, 10, 0)] };
        // 08:10 is not on a slot boundary, so the booking is refused.
        await Assert.ThrowsAsync<BadRequestException>(() => reserves.ReserveTimeV2Async(reserve));
        reserve.RequestTimes = [new TimeSpan(8, 20, 0)];
        // The call returns the ids of the booked times, one here.
        var id = (await reserves.ReserveTimeV2Async(reserve)).Single();

        await reserves.ConfirmReserveTimeAsync(new ConfirmReserveTimeDto { Id = id });
        // A booking that is already confirmed can't be confirmed again.
        await Assert.ThrowsAsync<BadRequestException>(() => reserves.ConfirmReserveTimeAsync(new ConfirmReserveTimeDto { Id = id }));
        var listed = (await reserves.GetPatientReserveTimesAsync(new GetPatientReserveTimesPrams { PatientId = s.Patient.Id })).Single();
        Assert.Equal((id, new TimeSpan(8, 20, 0), true), (listed.Id, listed.Time.Value, listed.IsConfirmed.Value));

        // Deleting the single booking leaves the patient with none.
        await reserves.DeleteReservedTimeAsync(id);
        Assert.Empty(await reserves.GetPatientReserveTimesAsync(new GetPatientReserveTimesPrams { PatientId = s.Patient.Id }));
        reserve.RequestTimes = [new TimeSpan(8, 40, 0)];
        await reserves.ReserveTimeV2Async(reserve);
        var deleteAll = new DeleteAllReserveTimeDto { RequestDate = Day, OfficeId = s.Office.Id };
        // Deletes every booking of the office on Day, here the 08:40 one.
        await reserves.DeleteAllReservedTimeAsync(deleteAll);
        Assert.Empty(await reserves.GetPatientReserveTimesAsync(new GetPatientReserveTimesPrams { PatientId = s.Patient.Id }));
        // With nothing left on Day, a second delete-all is refused.
        await Assert.ThrowsAsync<BadRequestException>(() => reserves.DeleteAllReservedTimeAsync(deleteAll));

        var group = Guid.NewGuid();
        // Two bookings share a group id, and a reception is made from the 08:20 one.
        var grouped = await fx.SaveAsync(new DoctorReserveTime { OfficeId = s.Office.Id, DoctorId = s.Doctor.Id, PatientId = s.Patient.Id, Date = Day, Time = new TimeSpan(8, 0, 0), GroupId = group });
        var received = await fx.SaveAsync(new DoctorReserveTime { OfficeId = s.Office.Id, DoctorId = s.Doctor.Id, PatientId = s.Patient.Id, Date = Day, Time = new TimeSpan(8, 20, 0), GroupId = group });
        await fx.SaveAsync(new Reception { OfficeId = s.Office.Id, PatientId = s.Patient.Id, CreatorId = s.Patient.UserId, QueueId = received.Id });
        // Deleting the unreceived member of the group is refused, and both bookings stay
        // undeleted.
        await Assert.ThrowsAsync<BadRequestException>(() => reserves.DeleteReservedTimeAsync(grouped.Id));
        Assert.Equal(2, await fx.Context(scope).DoctorReserveTimes.CountAsync(x => x.GroupId == group && !x.IsDelete));
    }

    [Fact]
    public async Task A_doctor_takes_times_on_his_shift_days_until_the_day_is_booked_full_and_a_range_is_cut_at_its_own_visit_length()
    {
        var s = await SavedDoctorDayAsync();
        // A second range on Day-1 from 10:00 to 11:00 with its own 30-minute spacing, for the same
        // doctor.
        var range = await fx.SaveAsync(new CenterDoctorShiftRange { CenterDoctorShiftId = s.Range.CenterDoctorShiftId, Date = Day.AddDays(-1), StartTime = new TimeSpan(10, 0, 0), EndTime = new TimeSpan(11, 0, 0), TimeBetweenTwoAppointments = TimeSpan.FromMinutes(30), Persons = [new CenterDoctorShiftRangePeron { DoctorId = s.Doctor.Id }] });
        using var scope = Scope(s.Office, s.Doctor.UserId);
        var reserves = scope.ServiceProvider.GetRequiredService<IReserveTimeService>();
        var center = new BaseCenterDto(null, s.Office.Id);

        // Day-2 offers nothing, while Day-1, through the new range, and Day offer times.
        Assert.Equal([false, true, true], (await reserves.GetDoctorReserveTimeV2Async(DayOf(s), center)).Days.Select(x => x.ReserveTimes.Any(t => t.EnableReserve)));
        var ranged = (await reserves.GetDoctorReserveTimeV2Async(new() { DoctorId = s.Doctor.Id, DepartmentId = s.Department.Id, CenterDoctorShiftRangeId = range.Id }, center)).Days;
        // Asking by the range gives 600 and 630 minutes on Day-1, that is 10:00 and 10:30, cut at
        // the range's 30 minutes rather than the center's 20.
        Assert.Equal([600, 630], ranged.Single(x => x.Date == Day.AddDays(-1)).ReserveTimes.Where(x => x.EnableReserve).Select(x => (int)x.DateTime.TimeOfDay.TotalMinutes));

        // Bookings at 08:00, 08:20 and 08:40 fill every slot of Day.
        foreach (var minute in new[] { 0, 20, 40 })
            await fx.SaveAsync(new DoctorReserveTime { OfficeId = s.Office.Id, DoctorId = s.Doctor.Id, PatientId = s.Patient.Id, Date = Day, Time = new TimeSpan(8, minute, 0) });
        // Day no longer offers a time, but Day-1 still does.
        Assert.Equal([false, true, false], (await reserves.GetDoctorReserveTimeV2Async(DayOf(s), center)).Days.Select(x => x.ReserveTimes.Any(t => t.EnableReserve)));
    }

    [Fact]
    public async Task A_blocked_day_of_the_doctor_offers_no_time()
    {
        var s = await SavedDoctorDayAsync();
        // A CenterDayOfWeek row for the doctor on Day blocks that day.
        await fx.SaveAsync(new CenterDayOfWeek { OfficeId = s.Office.Id, DoctorId = s.Doctor.Id, Date = Day });
        using var scope = Scope(s.Office, s.Doctor.UserId);

        var days = (await scope.ServiceProvider.GetRequiredService<IReserveTimeService>().GetDoctorReserveTimeV2Async(DayOf(s), new BaseCenterDto(null, s.Office.Id))).Days;
        // No listed day offers a bookable time.
        Assert.DoesNotContain(days.SelectMany(x => x.ReserveTimes), x => x.EnableReserve);
    }

    [Fact]
    public async Task A_booked_time_is_refused_to_a_second_patient_unless_the_center_allows_one_time_twice()
    {
        var s = await SavedDoctorDayAsync();
        var other = await fx.SaveAsync(new Patient { User = new User { FirstName = "Ali", LastName = "Test", UniqueId = Guid.NewGuid() } });
        using var scope = Scope(s.Office, s.Doctor.UserId);
        var reserves = scope.ServiceProvider.GetRequiredService<IReserveTimeService>();
        var reserve = new ReserveTimeDto { DoctorId = s.Doctor.Id, DepartmentId = s.Department.Id, CenterDoctorShiftRangeId = s.Range.Id, PatientId = s.Patient.Id, RequestDate = Day, RequestTimes = [new TimeSpan(8, 20, 0)] };
        await reserves.ReserveTimeV2Async(reserve);

        reserve.PatientId = other.Id;
        // A second patient asking for the same time is refused with the exact message text
        // checked.
        Assert.Equal("زمان انتخاب شده قبلا رزرو شده است", (await Assert.ThrowsAsync<BadRequestException>(() => reserves.ReserveTimeV2Async(reserve))).Message);
        var setting = await fx.Context(scope).CenterSettings.SingleAsync(x => x.OfficeId == s.Office.Id);
        // Turning on same-time multiple bookings for the office lets the second patient book 08:20
        // as well.
        setting.EnableReserveSameTimeMultiple = true;
        await fx.Context(scope).SaveChangesAsync();
        await reserves.ReserveTimeV2Async(reserve);
        // Both patients now hold a booking with the doctor at 08:20.
        Assert.Equal(2, await fx.Context(scope).DoctorReserveTimes.CountAsync(x => x.DoctorId == s.Doctor.Id && x.Time == new TimeSpan(8, 20, 0)));
    }
}
