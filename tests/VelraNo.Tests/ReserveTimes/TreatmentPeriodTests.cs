/*
 * Tests adding, reading and deleting treatment periods with ITreatmentPeriodService, and listing a
 * doctor's centers with IOnlineReserveTimeService. SavedDoctorTodayAsync builds the common office,
 * department, doctor, shift range and patient. Most tests open a scope for the doctor's user and
 * office and then check the saved sessions, the DoctorReserveTime rows, through the fixture
 * context. The cases cover a session sent with only a doctor id, a period with no sessions, two
 * sessions of one doctor on another shift, and the office listing.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.DTOs.Requests.TreatmentPeriod;
using VelraNo.Application.Exceptions;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.CenterService;
using VelraNo.Domain.Entities.Departments;
using VelraNo.Domain.Entities.RecentlyAdded;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Tests.ReserveTimes;

[Collection("ReserveTimes")]
public class TreatmentPeriodTests(ReserveTimesFixture fx)
{
    /// <summary>
    /// An office whose doctor is shifted today 23:58-23:59, and a patient.
    /// </summary>
    private async Task<(Office Office, Doctor Doctor, CenterDoctorShiftRange Range, Patient Patient)> SavedDoctorTodayAsync()
    {
        // The office is saved with a full city, state and organization chain. Its title "Physio"
        // and city "Qom" are what the online center listing is later checked against.
        var office = await fx.SaveAsync(new Office { Title = "Physio", City = new City { Name = "Qom", State = new State { Name = "Qom", Organization = new Organization { Name = "Health" } } } });
        await fx.SaveAsync(new CenterSetting { OfficeId = office.Id });
        var department = await fx.SaveAsync(new Department { Title = "physio", OfficeId = office.Id });
        // The doctor's DurationOfVisit is 20.
        var doctor = await fx.SaveAsync(new Doctor { MedicalSystemCode = "8", DurationOfVisit = 20, User = new User { FirstName = "Dr", LastName = "Sadr", UniqueId = Guid.NewGuid() }, Expertise = new Expertise { Title = "e" } });
        await fx.SaveAsync(new DoctorDepartment { DoctorId = doctor.Id, DepartmentId = department.Id });
        // The doctor's only range is today from 23:58 to 23:59, in the office's department.
        var shift = await fx.SaveAsync(new CenterDoctorShift
        {
            DepartmentId = department.Id, StartDate = DateTime.Today, EndDate = DateTime.Today,
            Ranges = [new CenterDoctorShiftRange { Date = DateTime.Today, StartTime = new TimeSpan(23, 58, 0), EndTime = new TimeSpan(23, 59, 0), Persons = [new CenterDoctorShiftRangePeron { DoctorId = doctor.Id }] }]
        });
        var patient = await fx.SaveAsync(new Patient { User = new User { FirstName = "Nima", LastName = "Test", UniqueId = Guid.NewGuid() } });
        return (office, doctor, shift.Ranges[0], patient);
    }

    [Fact]
    public async Task A_doctor_session_without_a_shift_lands_on_the_doctor_first_free_time_and_the_period_is_deleted_once()
    {
        var s = await SavedDoctorTodayAsync();
        // An insurance contract valid from today for one year, needed by every AddAsync call here.
        var contract = await fx.SaveAsync(new InsuranceContract { MainCenterTariff = new CenterTariff { Title = "Base" }, StartDate = DateTime.Today, EndDate = DateTime.Today.AddYears(1) });
        // Scope opened for the doctor's user and the office.
        using var scope = fx.Scope(s.Doctor.UserId, s.Office.Id);
        var periods = scope.ServiceProvider.GetRequiredService<ITreatmentPeriodService>();

        // The session carries only the doctor's id, with no date, time or range. The temp time is
        // saved alongside with Number 2 and a comment.
        var period = await periods.AddAsync(new AddTreatmentPeriodDto
        {
            InsuranceContractId = contract.Id, PatientId = s.Patient.Id, TreatmentPeriodTimes = [new TreatmentPeriodTimesDto { DoctorId = s.Doctor.Id }],
            Title = "Knee", PeriodontiumStatus = TreatmentGrade.One, OcclusionStatus = OcclusionType.ClassOne, DiseaseHistoryAndMedication = "none", PhysicalExamination = "swelling", MedicalDiagnosis = "sprain",
            TreatmentPeriodTempTimes = [new TreatmentPeriodTempTimeDto { ActionStatus = "DoctorShift", DoctorId = s.Doctor.Id, Number = 2, Comment = "later" }]
        });
        // Reading by patient yields exactly one period, with every scalar field and its single
        // temp time kept.
        var read = Assert.Single(await periods.GetAsync(new GetTreatmentPeriodParameters { PatientId = s.Patient.Id }));
        Assert.Equal(("Knee", TreatmentGrade.One, OcclusionType.ClassOne, "none", "swelling", "sprain"), (read.Title, read.PeriodontiumStatus, read.OcclusionStatus, read.DiseaseHistoryAndMedication, read.PhysicalExamination, read.MedicalDiagnosis));
        Assert.Equal((2, "later"), (Assert.Single(read.TreatmentPeriodTempTimes).Number, read.TreatmentPeriodTempTimes[0].Comment));

        var session = await fx.Context(scope).DoctorReserveTimes.AsNoTracking().SingleAsync(x => x.TreatmentPeriodId == period.Id);
        // The session lands on the doctor's only range at its start, 23:58 today, and carries the
        // period's patient.
        Assert.Equal((s.Range.Id, DateTime.Today, new TimeSpan(23, 58, 0), s.Patient.Id), (session.CenterDoctorShiftRangeId.Value, session.Date, session.Time.Value, session.PatientId.Value));

        await periods.DeleteAsync(period.Id);
        Assert.False(await fx.Context(scope).TreatmentPeriods.AnyAsync(x => x.Id == period.Id));
        // A second delete of the same period is refused with BadRequestException.
        await Assert.ThrowsAsync<BadRequestException>(() => periods.DeleteAsync(period.Id));
    }

    [Fact]
    public async Task A_period_sent_without_a_session_list_is_saved_without_sessions()
    {
        var s = await SavedDoctorTodayAsync();
        var contract = await fx.SaveAsync(new InsuranceContract { MainCenterTariff = new CenterTariff { Title = "Base" }, StartDate = DateTime.Today, EndDate = DateTime.Today.AddYears(1) });
        using var scope = fx.Scope(s.Doctor.UserId, s.Office.Id);

        // No TreatmentPeriodTimes list is sent at all, and the period is still saved with no
        // sessions.
        var period = await scope.ServiceProvider.GetRequiredService<ITreatmentPeriodService>().AddAsync(new AddTreatmentPeriodDto { InsuranceContractId = contract.Id, PatientId = s.Patient.Id, Title = "Back" });

        Assert.Equal("Back", (await fx.Context(scope).TreatmentPeriods.AsNoTracking().SingleAsync(x => x.Id == period.Id)).Title);
        Assert.False(await fx.Context(scope).DoctorReserveTimes.AnyAsync(x => x.TreatmentPeriodId == period.Id));
    }

    [Fact]
    public async Task New_sessions_of_one_doctor_sent_without_a_shift_range_take_different_free_times()
    {
        var s = await SavedDoctorTodayAsync();
        var contract = await fx.SaveAsync(new InsuranceContract { MainCenterTariff = new CenterTariff { Title = "Base" }, StartDate = DateTime.Today, EndDate = DateTime.Today.AddYears(1) });
        // The second doctor's 8:00 to 9:00 range is two days ahead, in a new department of the
        // same office.
        var day = DateTime.Today.AddDays(2);
        var doctor = await fx.SaveAsync(new Doctor { MedicalSystemCode = "7", DurationOfVisit = 20, User = new User { FirstName = "Dr", LastName = "Free", UniqueId = Guid.NewGuid() }, Expertise = new Expertise { Title = "e" } });
        await fx.SaveAsync(new CenterDoctorShift
        {
            Department = new Department { Title = "physio", OfficeId = s.Office.Id }, StartDate = day, EndDate = day,
            Ranges = [new CenterDoctorShiftRange { Date = day, StartTime = new TimeSpan(8, 0, 0), EndTime = new TimeSpan(9, 0, 0), Persons = [new CenterDoctorShiftRangePeron { DoctorId = doctor.Id }] }]
        });
        using var scope = fx.Scope(s.Doctor.UserId, s.Office.Id);

        var period = await scope.ServiceProvider.GetRequiredService<ITreatmentPeriodService>().AddAsync(new AddTreatmentPeriodDto
        {
            InsuranceContractId = contract.Id, PatientId = s.Patient.Id, TreatmentPeriodTimes = [new TreatmentPeriodTimesDto { DoctorId = doctor.Id }, new TreatmentPeriodTimesDto { DoctorId = doctor.Id }]
        });

        // Ordered by time, the two sessions sit at 480 and 500 minutes, that is 8:00 and 8:20.
        // They are twenty minutes apart, matching the doctor's DurationOfVisit of 20, rather than
        // sharing one free time.
        Assert.Equal([(day, 480), (day, 500)], (await fx.Context(scope).DoctorReserveTimes.AsNoTracking().Where(x => x.TreatmentPeriodId == period.Id)
            .OrderBy(x => x.Time).ToListAsync()).Select(x => (x.Date, (int)x.Time.Value.TotalMinutes)));
    }

    [Fact]
    public async Task The_doctor_office_is_listed_as_an_online_reserve_center()
    {
        var s = await SavedDoctorTodayAsync();
        using var scope = fx.Scope();
        var online = scope.ServiceProvider.GetRequiredService<IOnlineReserveTimeService>();

        // The doctor's only center is the office saved by the helper.
        var center = (await online.GetDoctorCenters(s.Doctor.Id)).Single();
        Assert.Equal((s.Office.Id, "Physio", CenterType.Office, "Qom"), (center.Id, center.Title, center.CenterType, center.City));
        // A search text of only whitespace is refused with BadRequestException.
        await Assert.ThrowsAsync<BadRequestException>(() => online.GetDoctorsAsync(" "));
    }
}
