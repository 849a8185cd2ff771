/*
 * Exercises the IxlaLix booking path of the service returned by Service(scope) against a saved
 * office, department, doctor, one-hour shift range and patient. SavedDoctorDayAsync builds that
 * data fresh for each test. Scope opens a container scope acting as the doctor's user in that
 * office, with a loopback client address. Request turns the saved tuple into an IxlaLix booking
 * that names doctor and patient by national code and the center by its secret key. The tests read
 * free times and dates, validate and book through the V2 calls, and book through the plain call
 * that names the center by its public id.
 */
using System.Net;
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using VelraNo.Application.DTOs.Requests.IxlaLix;
using VelraNo.Application.DTOs.Requests.ReserveTime;
using VelraNo.Application.Exceptions;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.Departments;
using VelraNo.Domain.Entities.RecentlyAdded;
using static VelraNo.Tests.Users.IxlaLixPatientTests;

namespace VelraNo.Tests.Users;

[Collection("Users")]
public class IxlaLixReserveTests(UsersFixture fixture)
{
    /// <summary>
    /// The one date shared by the shift, its range and every request, so free-time lookups and
    /// bookings all land on the shifted day.
    /// </summary>
    private static readonly DateTime Day = new(2031, 11, 3);

    /// <summary>
    /// An office with a secret key whose doctor (20-minute visits) is shifted 08:00-09:00 on Day, and a patient.
    /// </summary>
    private async Task<(Office Office, Department Department, Doctor Doctor, CenterDoctorShiftRange Range, Patient Patient)> SavedDoctorDayAsync()
    {
        // The secret key and national codes come from Code() and the unique ids from new Guids on
        // each call, so each test works on its own rows.
        var office = await fixture.SaveAsync(new Office { Title = "Office", UniqeId = Guid.NewGuid(), AccountingSecretKey = Code(), City = new City { Name = "Qom", State = new State { Name = "Qom", Organization = new Organization { Name = "o" } } } });
        // The 20-minute gap here matches the doctor's DurationOfVisit, and the free-time test
        // below expects slots 20 minutes apart.
        await fixture.SaveAsync(new CenterSetting { OfficeId = office.Id, TimeBetweenTwoVisit = TimeSpan.FromMinutes(20) });
        var department = await fixture.SaveAsync(new Department { Title = "general", OfficeId = office.Id });
        var doctor = await fixture.SaveAsync(new Doctor { MedicalSystemCode = "9", DurationOfVisit = 20, User = new User { FirstName = "Dr", LastName = "Amini", NationalCode = Code(), UniqueId = Guid.NewGuid() }, Expertise = new Expertise { Title = "e" } });
        var shift = await fixture.SaveAsync(new CenterDoctorShift
        {
            DepartmentId = department.Id, StartDate = Day, EndDate = Day,
            Ranges = [new CenterDoctorShiftRange { Date = Day, StartTime = new TimeSpan(8, 0, 0), EndTime = new TimeSpan(9, 0, 0), Persons = [new CenterDoctorShiftRangePeron { DoctorId = doctor.Id }] }]
        });
        var patient = await fixture.SaveAsync(new Patient { User = new User { FirstName = "Reza", LastName = "Test", NationalCode = Code(), UniqueId = Guid.NewGuid() } });
        // Returns the range held by the saved shift, whose Id from the save is what Request and
        // the booking tests pass as CenterDoctorShiftRangeId.
        return (office, department, doctor, shift.Ranges[0], patient);
    }

    private IServiceScope Scope(Office office, int userId)
    {
        var scope = ((GroupFixture)fixture).Scope(userId, office.Id);
        // The HttpContext is taken as present (the '!'). Its remote address is set so that code
        // reading the caller's IP finds loopback rather than an empty value.
        scope.ServiceProvider.GetRequiredService<IHttpContextAccessor>().HttpContext!.Connection.RemoteIpAddress = IPAddress.Loopback;
        return scope;
    }

    private static IxlaLixReserveTimeDto Request((Office Office, Department Department, Doctor Doctor, CenterDoctorShiftRange Range, Patient Patient) s, TimeSpan time) => new()
    {
        SecretKey = s.Office.AccountingSecretKey, DoctorNationalCode = s.Doctor.User.NationalCode, PatientNationalCode = s.Patient.User.NationalCode,
        DepartmentId = s.Department.Id, CenterDoctorShiftRangeId = s.Range.Id, RequestDate = Day, RequestTimes = [time]
    };

    [Fact]
    public async Task A_doctors_shift_times_and_dates_are_read_by_his_national_code_in_the_center_of_the_key()
    {
        var s = await SavedDoctorDayAsync();
        using var scope = Scope(s.Office, s.Doctor.UserId);
        var request = new IxlaLixGetCenterFreeTimesParams { NationalCode = s.Doctor.User.NationalCode, SecretKey = s.Office.AccountingSecretKey, Date = Day, ShowMonthCount = 120 };

        var day = Assert.Single(await Service(scope).GetDoctorShiftTimesAsync(request));
        // The 08:00-09:00 range stepped by 20 minutes gives 480, 500, 520 and 540 minutes past
        // midnight, e.g. 8 × 60 = 480; the end time 540 is expected among the free times too.
        Assert.Equal([480, 500, 520, 540], day.FreeTimes.Select(x => (int)x.Time.TotalMinutes));
        // The dates call takes the same request and must report only Day, the shift's single date.
        Assert.Equal([Day], await Service(scope).GetDoctorShiftDatesAsync(request));
    }

    [Fact]
    public async Task An_ixlalix_booking_finds_doctor_and_patient_by_national_code_is_validated_first_and_is_marked_as_made_by_ixlalix()
    {
        var s = await SavedDoctorDayAsync();
        using var scope = Scope(s.Office, s.Doctor.UserId);
        var service = Service(scope);

        // Validating the free 08:20 slot returns without throwing; it runs before the booking
        // below, so the slot is still free.
        await service.ValidationReserveTimeV2Async(Request(s, new TimeSpan(8, 20, 0)));
        var unknownDoctor = Request(s, new TimeSpan(8, 20, 0));
        unknownDoctor.DoctorNationalCode = Code();
        // Swapping in an unknown national code makes the same validation fail with
        // BadRequestException, so the doctor is looked up by that code.
        await Assert.ThrowsAsync<BadRequestException>(() => service.ValidationReserveTimeV2Async(unknownDoctor));

        // With one requested time, Assert.Single takes the one id returned, that of the new
        // DoctorReserveTime.
        var id = Assert.Single(await service.ReserveTimeV2Async(Request(s, new TimeSpan(8, 20, 0)), true));
        var reserve = await fixture.Context(scope).DoctorReserveTimes.AsNoTracking().SingleAsync(x => x.Id == id);
        // The row must carry the doctor and patient resolved from their national codes, the office
        // behind the secret key, the requested time and the CreatedByIxlaLix flag.
        Assert.Equal((s.Doctor.Id, s.Patient.Id, s.Office.Id, new TimeSpan(8, 20, 0), true), (reserve.DoctorId, reserve.PatientId, reserve.OfficeId, reserve.Time.Value, reserve.CreatedByIxlaLix));
    }

    [Fact]
    public async Task A_booking_names_its_center_by_the_public_id_and_a_malformed_id_is_refused()
    {
        var s = await SavedDoctorDayAsync();
        using var scope = Scope(s.Office, s.Doctor.UserId);
        var request = new ReserveTimeDto
        {
            CenterId = "o_" + s.Office.UniqeId, DoctorId = s.Doctor.Id, PatientId = s.Patient.Id, DepartmentId = s.Department.Id,
            CenterDoctorShiftRangeId = s.Range.Id, RequestDate = Day, RequestTimes = [new TimeSpan(8, 40, 0)]
        };

        await Service(scope).ReserveTimeAsync(request);
        // The doctor is new in this test, so exactly one reserve row exists for him.
        var reserve = await fixture.Context(scope).DoctorReserveTimes.AsNoTracking().SingleAsync(x => x.DoctorId == s.Doctor.Id);
        Assert.Equal((s.Office.Id, new TimeSpan(8, 40, 0), true), (reserve.OfficeId, reserve.Time.Value, reserve.CreatedByIxlaLix));
        request.CenterId = "o_not-a-guid";
        // A suffix after "o_" that is not a Guid must be refused with BadRequestException.
        await Assert.ThrowsAsync<BadRequestException>(() => Service(scope).ReserveTimeAsync(request));
    }
}
