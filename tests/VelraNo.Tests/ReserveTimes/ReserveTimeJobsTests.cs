/*
 * Tests reserve-time jobs on a doctor day built fresh for each test through SavedDoctorDayAsync.
 * The covered jobs cut shifts into visits, validate a booking, make booking codes and prepaid
 * texts, refuse outright, and list online doctors and times. Each test resolves services from a
 * fixture scope bound to its own office. Requests for other offices, past dates or unknown ids are
 * expected to fail.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.DTOs.Requests.OnlineReserveTime;
using VelraNo.Application.DTOs.Requests.ReserveTime;
using VelraNo.Application.Exceptions;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.Departments;
using VelraNo.Domain.Entities.RecentlyAdded;
using VelraNo.Infrastructure.Services;
using VelraNo.Services.Dto.Requests;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Tests.ReserveTimes;

[Collection("ReserveTimes")]
public class ReserveTimeJobsTests(ReserveTimesFixture fx)
{
    /// <summary>
    /// This date lies far enough ahead to stay in the future for the validation checks.
    /// </summary>
    private static readonly DateTime Day = new(2031, 10, 6);

    /// <summary>
    /// An office whose doctor (20-minute visits, shown online) is shifted 08:00-09:00 on Day, and a patient.
    /// </summary>
    private async Task<(Office Office, Department Department, Doctor Doctor, CenterDoctorShiftRange Range, Patient Patient)> SavedDoctorDayAsync(string lastName)
    {
        // The office has no SMS credentials.
        var office = await fx.SaveAsync(new Office { Title = "Clinic", City = new City { Name = "Sari", State = new State { Name = "Mazandaran", Organization = new Organization { Name = "Health" } } } });
        // The center setting has no SMS panel, and its 20-minute gap matches the doctor's visit
        // length.
        await fx.SaveAsync(new CenterSetting { OfficeId = office.Id, TimeBetweenTwoVisit = TimeSpan.FromMinutes(20) });
        var department = await fx.SaveAsync(new Department { Title = "general", OfficeId = office.Id });
        var doctor = await fx.SaveAsync(new Doctor { MedicalSystemCode = "7", DurationOfVisit = 20, ShowInOnlineReserveTime = true, User = new User { FirstName = "Dr", LastName = lastName, UniqueId = Guid.NewGuid() }, Expertise = new Expertise { Title = "e" } });
        await fx.SaveAsync(new DoctorDepartment { DoctorId = doctor.Id, DepartmentId = department.Id });
        var shift = await fx.SaveAsync(new CenterDoctorShift
        {
            DepartmentId = department.Id, StartDate = Day, EndDate = Day,
            Ranges = [new CenterDoctorShiftRange { Date = Day, StartTime = new TimeSpan(8, 0, 0), EndTime = new TimeSpan(9, 0, 0), Persons = [new CenterDoctorShiftRangePeron { DoctorId = doctor.Id }] }]
        });
        var patient = await fx.SaveAsync(new Patient { SmsPhone = "09121111111", User = new User { FirstName = "Omid", LastName = "Test", UniqueId = Guid.NewGuid() } });
        // The save assigns the range's Id, so tests can pass that id back to the services.
        return (office, department, doctor, shift.Ranges[0], patient);
    }

    [Fact]
    public async Task A_doctors_shift_days_are_cut_into_visits_with_the_booked_ones_marked()
    {
        var s = await SavedDoctorDayAsync("Karimi");
        // The 08:20 booking takes the second visit of the day.
        await fx.SaveAsync(new DoctorReserveTime { OfficeId = s.Office.Id, DoctorId = s.Doctor.Id, PatientId = s.Patient.Id, Date = Day, Time = new TimeSpan(8, 20, 0) });
        using var scope = fx.Scope(0, s.Office.Id);
        var reserves = scope.ServiceProvider.GetRequiredService<IReserveTimeService>();

        var day = (await reserves.GetDoctorShiftTimesAsync(new GetCenterFreeTimesParams { DoctorId = s.Doctor.Id, Date = Day, ShowMonthCount = 120 })).Single();
        Assert.Equal((Day, s.Range.Id), (day.Date, day.CenterDoctorShiftRangeId.Value));
        // The hour 08:00-09:00 in 20-minute steps gives 480, 500, 520 and 540 minutes, with the
        // end included; only 500 (08:20) is marked as booked.
        Assert.Equal([(480, false), (500, true), (520, false), (540, false)], day.FreeTimes.Select(x => ((int)x.Time.TotalMinutes, x.ReservedBefore)));
        // A date with no shift throws by default, and yields an empty list when throwIfNotFound is
        // false.
        await Assert.ThrowsAsync<BadRequestException>(() => reserves.GetDoctorShiftTimesAsync(new GetCenterFreeTimesParams { DoctorId = s.Doctor.Id, Date = Day.AddDays(1) }));
        Assert.Empty(await reserves.GetDoctorShiftTimesAsync(new GetCenterFreeTimesParams { DoctorId = s.Doctor.Id, Date = Day.AddDays(1) }, throwIfNotFound: false));
    }

    [Fact]
    public async Task A_booking_is_checked_for_its_day_time_patient_and_shift()
    {
        var s = await SavedDoctorDayAsync("Rahimi");
        using var scope = fx.Scope(0, s.Office.Id);
        var reserves = scope.ServiceProvider.GetRequiredService<IReserveTimeService>();
        // Builds a request for one time on Day, at 08:minute, against the saved range and patient.
        ReserveTimeDto Dto(int minute) => new() { DoctorId = s.Doctor.Id, DepartmentId = s.Department.Id, CenterDoctorShiftRangeId = s.Range.Id, PatientId = s.Patient.Id, RequestDate = Day, RequestTimes = [new TimeSpan(8, minute, 0)] };

        // 08:20 falls on the 20-minute grid, so this request passes.
        await reserves.ValidateAddReserveTimeAsync(Dto(20), v2: true);
        // 08:10 is off the grid.
        await Assert.ThrowsAsync<BadRequestException>(() => reserves.ValidateAddReserveTimeAsync(Dto(10), v2: true));
        var past = Dto(20);
        past.RequestDate = DateTime.Today.AddDays(-1);
        // A date of yesterday is rejected.
        await Assert.ThrowsAsync<BadRequestException>(() => reserves.ValidateAddReserveTimeAsync(past, v2: true));
        var stranger = Dto(20);
        stranger.PatientId = -1;
        // An unknown patient id is rejected, as is an unknown range id below.
        await Assert.ThrowsAsync<BadRequestException>(() => reserves.ValidateAddReserveTimeAsync(stranger, v2: true));
        var otherShift = Dto(20);
        otherShift.CenterDoctorShiftRangeId = -1;
        await Assert.ThrowsAsync<BadRequestException>(() => reserves.ValidateAddReserveTimeAsync(otherShift, v2: true));
    }

    [Fact]
    public async Task A_booking_code_is_new_and_its_prepaid_text_goes_only_for_a_prepaid_amount_of_the_center()
    {
        var s = await SavedDoctorDayAsync("Tavakoli");
        using var scope = fx.Scope(0, s.Office.Id);
        var reserves = scope.ServiceProvider.GetRequiredService<ReserveTimeService>();

        var code = await reserves.GetUniqueIdAsync();
        // The code is five uppercase hex characters and belongs to no stored booking.
        Assert.Matches("^[0-9A-F]{5}$", code);
        Assert.False(await fx.Context(scope).DoctorReserveTimes.AnyAsync(x => x.UniqueId == code));

        await fx.SaveAsync(new DoctorReserveTime { OfficeId = s.Office.Id, DoctorId = s.Doctor.Id, PatientId = s.Patient.Id, Date = Day, UniqueId = code });
        // With the first code now stored, the next one cannot equal it.
        var paid = await reserves.GetUniqueIdAsync();
        await fx.SaveAsync(new DoctorReserveTime { OfficeId = s.Office.Id, DoctorId = s.Doctor.Id, PatientId = s.Patient.Id, Date = Day, UniqueId = paid, PrepaidAmount = 100_000 });
        // A booking without a prepaid amount sends nothing and raises no error.
        await reserves.SendPrePaidSmsAsync(code);
        var noPanel = await Assert.ThrowsAsync<BadRequestException>(() => reserves.SendPrePaidSmsAsync(paid));
        // The prepaid booking is refused with exactly this message from the service.
        Assert.Equal("تنظیمات پیامک مرکز انجام نشده است", noPanel.Message);
        using var otherCenter = fx.Scope(0, -1);
        // A scope bound to a center that owns none of these bookings is refused for the same code.
        await Assert.ThrowsAsync<BadRequestException>(() => otherCenter.ServiceProvider.GetRequiredService<ReserveTimeService>().SendPrePaidSmsAsync(paid));
    }

    [Fact]
    public async Task The_switched_off_jobs_refuse_and_the_online_doctor_times_come_back_empty()
    {
        var s = await SavedDoctorDayAsync("Ghorbani");
        using var scope = fx.Scope(0, s.Office.Id);
        var reserves = scope.ServiceProvider.GetRequiredService<IReserveTimeService>();
        var online = scope.ServiceProvider.GetRequiredService<IOnlineReserveTimeService>();

        // Each of these three calls is refused with BadRequestException.
        await Assert.ThrowsAsync<BadRequestException>(() => reserves.GetDoctorReserveTimeAsync(new GetDoctorReserveTimeParams { DoctorId = s.Doctor.Id, InputDate = Day }));
        await Assert.ThrowsAsync<BadRequestException>(() => reserves.ReplaceReserveTimeV2Async(new ReplaceReserveTimeDto { DoctorId = s.Doctor.Id }));
        await Assert.ThrowsAsync<BadRequestException>(() => online.GetDoctorTimesAsync(new OnlineReserveTimeGetDoctorTimesDto { CenterId = s.Office.Id, CenterType = CenterType.Office, DoctorId = s.Doctor.Id, RequestDate = Day }));

        var range = new GetRangeTimesDto { CenterId = s.Office.Id, CenterType = CenterType.Office, DoctorId = s.Doctor.Id, StartDate = DateTime.Today.AddDays(1), EndDate = DateTime.Today.AddDays(3) };
        // A range from tomorrow to three days ahead is accepted and lists nothing here.
        Assert.Empty(await online.DoctorTimesInRangeAsync(range));
        range.EndDate = DateTime.Today;
        // These ranges are refused in turn: one whose end is before its start, one reaching 62
        // days ahead, and one that starts yesterday.
        await Assert.ThrowsAsync<BadRequestException>(() => online.DoctorTimesInRangeAsync(range));
        range.EndDate = DateTime.Today.AddDays(62);
        await Assert.ThrowsAsync<BadRequestException>(() => online.DoctorTimesInRangeAsync(range));
        range.StartDate = DateTime.Today.AddDays(-1);
        await Assert.ThrowsAsync<BadRequestException>(() => online.DoctorTimesInRangeAsync(range));
    }

    [Fact]
    public async Task The_online_doctors_are_paged_by_name_a_confirmation_code_is_kept_per_mobile_and_the_center_types_listed()
    {
        // The random suffix makes the name search match only this doctor.
        var s = await SavedDoctorDayAsync("Zanjani" + Guid.NewGuid().ToString("N")[..6]);
        using var scope = fx.Scope();
        var online = scope.ServiceProvider.GetRequiredService<IOnlineReserveTimeService>();

        var page = await online.GetDoctorsWithPaginationAsync(new GetDoctorsWithPaginationParameters { SearchParameter = s.Doctor.User.LastName, PageNumber = 1, PageSize = 10 });
        // The one hit carries the doctor's id, last name and expertise title.
        Assert.Equal([(s.Doctor.Id, s.Doctor.User.LastName, "e")], page.List.Select(x => (x.Id, x.UserLastName, x.ExpertiseTitle)));
        // Filtering by a city other than the office's removes the hit.
        Assert.Empty((await online.GetDoctorsWithPaginationAsync(new GetDoctorsWithPaginationParameters { SearchParameter = s.Doctor.User.LastName, CityName = "Tabriz", PageNumber = 1, PageSize = 10 })).List);

        // A random mobile keeps guest requests from earlier runs from matching the SingleAsync
        // below.
        var mobile = "0935" + Random.Shared.Next(1_000_000, 9_999_999);
        var sms = new OnlineReserveTimeSendConfirmationSmsDto { Mobile = " " + mobile + " ", CenterId = s.Office.Id, CenterType = CenterType.Office };
        await Assert.ThrowsAsync<BadRequestException>(() => online.SendConfirmationSmsAsync(sms));
        // Both sends throw.
        await Assert.ThrowsAsync<BadRequestException>(() => online.SendConfirmationSmsAsync(sms));
        // Exactly one guest request is stored under the trimmed number.
        var request = await fx.Context(scope).GuestRequests.AsNoTracking().SingleAsync(x => x.Mobile == mobile);
        // The code lies in 2222..9998, and it expires between one and two minutes from now.
        Assert.InRange(int.Parse(request.Code), 2222, 9998);
        Assert.InRange(request.ExpireDate, DateTime.Now.AddMinutes(1), DateTime.Now.AddMinutes(2));

        // Every CenterType value is listed, in the order Enum.GetValues gives.
        Assert.Equal(Enum.GetValues<CenterType>().Select(x => (int)x), online.GetCenterTypes().Select(x => x.Id));
    }
}
