/*
 * Integration tests for the treatment-period service, run against the shared ReserveTimes fixture
 * database. Each test seeds an office, a patient's treatment period and one draft session through
 * SavedPeriodAsync. It then opens a request scope with user id 0 and that office's id, resolves
 * the service from it, and checks the outcome by querying the scope's context directly. The first
 * test is one ordered story: every later step acts on the session that scheduling created from the
 * draft, so the steps cannot be reordered or split. The second test resolves the concrete service
 * class to reach its draft-validation method, and the third checks fixed lookup lists and a
 * refused SMS send.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.DTOs.Requests.TreatmentPeriod;
using VelraNo.Application.Exceptions;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.CenterService;
using VelraNo.Domain.Entities.Physiotherapy;
using VelraNo.Domain.Entities.RecentlyAdded;
using VelraNo.Infrastructure.Services;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Tests.ReserveTimes;

[Collection("ReserveTimes")]
public class TreatmentPeriodTimeTests(ReserveTimesFixture fx)
{
    /// <summary>
    /// An office with a patient's treatment period that holds one draft session.
    /// </summary>
    private async Task<(Office Office, TreatmentPeriod Period, TreatmentPeriodTempTime Draft)> SavedPeriodAsync()
    {
        // The office is saved together with its whole City, State and Organization chain in a
        // single call.
        var office = await fx.SaveAsync(new Office { Title = "Physio", City = new City { Name = "Arak", State = new State { Name = "Markazi", Organization = new Organization { Name = "Health" } } } });
        // The insurance contract runs from today for one year, so it covers tomorrow and the day
        // after, the dates the first test schedules and moves the session to.
        var period = await fx.SaveAsync(new TreatmentPeriod
        {
            OfficeId = office.Id, Title = "knee",
            Patient = new Patient { User = new User { FirstName = "Arash", LastName = "Test", UniqueId = Guid.NewGuid() } },
            InsuranceContract = new InsuranceContract { MainCenterTariff = new CenterTariff { Title = "Base" }, StartDate = DateTime.Today, EndDate = DateTime.Today.AddYears(1) }
        });
        // The draft's id is later handed to scheduling as TreatmentPeriodTempTimeId, and
        // scheduling consumes it.
        var draft = await fx.SaveAsync(new TreatmentPeriodTempTime { TreatmentPeriodId = period.Id, Number = 1 });
        return (office, period, draft);
    }

    [Fact]
    public async Task A_draft_session_is_scheduled_moved_cleared_of_services_reported_and_deleted()
    {
        var s = await SavedPeriodAsync();
        using var scope = fx.Scope(0, s.Office.Id);
        var periods = scope.ServiceProvider.GetRequiredService<ITreatmentPeriodService>();
        var tomorrow = DateTime.Today.AddDays(1);

        // A date of yesterday is refused with BadRequestException. The SingleAsync below then
        // finds exactly one reserve time for the period, so this refused call left no row behind.
        await Assert.ThrowsAsync<BadRequestException>(() => periods.AddTreatmentPeriodTimesAsync(new AddTreatmentPeriodTimesDto { TreatmentPeriodId = s.Period.Id, TreatmentPeriodTimes = [new TreatmentPeriodTimesDto { Date = DateTime.Today.AddDays(-1) }] }));
        // Scheduling tomorrow at 10:00 with the draft's id creates a DoctorReserveTime for the
        // period and removes the draft, as the next assertions check.
        await periods.AddTreatmentPeriodTimesAsync(new AddTreatmentPeriodTimesDto
        {
            TreatmentPeriodId = s.Period.Id, TreatmentPeriodTimes = [new TreatmentPeriodTimesDto { Date = tomorrow, Time = new TimeSpan(10, 0, 0), TreatmentPeriodTempTimeId = s.Draft.Id }]
        });
        var context = fx.Context(scope);
        // AsNoTracking reads the row as stored, rather than an entity the scope's context may
        // already be tracking from the service's own work.
        var session = await context.DoctorReserveTimes.AsNoTracking().SingleAsync(x => x.TreatmentPeriodId == s.Period.Id);
        // The session takes its office and patient from the treatment period and its date from the
        // request.
        Assert.Equal((s.Office.Id, s.Period.PatientId, tomorrow), (session.OfficeId.Value, session.PatientId.Value, session.Date));
        Assert.False(await context.TreatmentPeriodTempTimes.AnyAsync(x => x.Id == s.Draft.Id));

        // Moving the session rewrites the date and time of the same row, found again below by its
        // unchanged Id.
        await periods.UpdateTreatmentPeriodTimeAsync(new UpdateTreatmentPeriodTimesDto { Id = session.Id, Date = tomorrow.AddDays(1), Time = new TimeSpan(11, 0, 0) });
        var moved = await context.DoctorReserveTimes.AsNoTracking().SingleAsync(x => x.Id == session.Id);
        Assert.Equal((tomorrow.AddDays(1), new TimeSpan(11, 0, 0)), (moved.Date, moved.Time.Value));
        // Id -1 matches no session, so the update is refused.
        await Assert.ThrowsAsync<BadRequestException>(() => periods.UpdateTreatmentPeriodTimeAsync(new UpdateTreatmentPeriodTimesDto { Id = -1 }));

        // A service row is attached to the session directly, so that the empty-list update below
        // has something to remove.
        await fx.SaveAsync(new TreatmentPeriodTimeService { TreatmentPeriodTimeId = session.Id, CenterServiceDetail = new CenterServiceDetail { OfficeId = s.Office.Id, ServiceDetail = new ServiceDetail { Title = "massage" } } });
        // Passing an empty Services list replaces the session's services with none, deleting the
        // row saved above.
        await periods.UpdateTreatmentPeriodTimeServicesAsync(new AddTreatmentPeriodTimeServiceRangeDto { TreatmentPeriodTimeId = session.Id, Services = [] });
        Assert.False(await context.TreatmentPeriodTimeServices.AnyAsync(x => x.TreatmentPeriodTimeId == session.Id));

        // The report is paged per patient. This patient has one period, so the list has exactly
        // one entry.
        var report = (await periods.GetReportAsync(new GetTreatmentReportParameters { PatientId = s.Period.PatientId, PageNumber = 1, PageSize = 10 })).List.Single();
        // The one session is counted, but none is delivered or overdue, because it now lies the
        // day after tomorrow.
        Assert.Equal((s.Period.Id, "knee", 1, 0, 0), (report.TreatmentPeriodId, report.TreatmentPeriodTitle, report.NumberOfTreatmentTimes, report.NumberOfDeliveredTimes, report.NumberOfOverdueTimes));

        await periods.DeleteTreatmentPeriodTimeAsync(session.Id);
        Assert.False(await context.DoctorReserveTimes.AnyAsync(x => x.Id == session.Id));
        // Deleting an already deleted session is refused rather than ignored.
        await Assert.ThrowsAsync<BadRequestException>(() => periods.DeleteTreatmentPeriodTimeAsync(session.Id));
    }

    [Fact]
    public async Task Draft_sessions_are_deleted_and_checked_for_their_doctor_nurse_and_services()
    {
        var s = await SavedPeriodAsync();
        // The doctor is saved with its user, because the checks below use both doctor.Id and
        // doctor.UserId.
        var doctor = await fx.SaveAsync(new Doctor { MedicalSystemCode = "6", User = new User { FirstName = "Dr", LastName = "Farahani", UniqueId = Guid.NewGuid() }, Expertise = new Expertise { Title = "e" } });
        using var scope = fx.Scope(0, s.Office.Id);
        // The concrete TreatmentPeriodService is resolved rather than the contract, because
        // ValidateTempTimeAndServices is called on it. This needs the class itself to be
        // registered in the container.
        var periods = scope.ServiceProvider.GetRequiredService<TreatmentPeriodService>();

        await periods.DeleteTreatmentPeriodTempTimesAsync(new DeleteTreatmentTempTimeDto { TreatmentTempTimeId = s.Draft.Id });
        Assert.False(await fx.Context(scope).TreatmentPeriodTempTimes.AnyAsync(x => x.Id == s.Draft.Id));

        // For "DoctorShift" the draft passes with a known DoctorId even though AssistantId is -1.
        await periods.ValidateTempTimeAndServices([new TreatmentPeriodTempTimeDto { ActionStatus = "DoctorShift", DoctorId = doctor.Id, AssistantId = -1 }]);
        // For "PassengerTransport" the draft passes with DoctorId -1 and AssistantId set to a user
        // id.
        await periods.ValidateTempTimeAndServices([new TreatmentPeriodTempTimeDto { ActionStatus = "PassengerTransport", DoctorId = -1, AssistantId = doctor.UserId }]);
        // A "DoctorShift" draft whose doctor does not exist is refused.
        await Assert.ThrowsAsync<BadRequestException>(() => periods.ValidateTempTimeAndServices([new TreatmentPeriodTempTimeDto { ActionStatus = "DoctorShift", DoctorId = -1 }]));
        // With no ActionStatus the draft is refused even though its doctor exists.
        await Assert.ThrowsAsync<BadRequestException>(() => periods.ValidateTempTimeAndServices([new TreatmentPeriodTempTimeDto { DoctorId = doctor.Id, AssistantId = -1 }]));
        // A known doctor does not save a draft whose service names a center service detail that
        // does not exist.
        await Assert.ThrowsAsync<BadRequestException>(() => periods.ValidateTempTimeAndServices([new TreatmentPeriodTempTimeDto { ActionStatus = "DoctorShift", DoctorId = doctor.Id, TreatmentTempServices = [new TreatmentTempServiceDto { CenterServiceDetailId = -1 }] }]));
    }

    [Fact]
    public async Task The_grades_and_occlusion_kinds_are_listed_and_a_patient_text_needs_the_centers_sms_panel()
    {
        var s = await SavedPeriodAsync();
        using var scope = fx.Scope(0, s.Office.Id);
        var periods = scope.ServiceProvider.GetRequiredService<ITreatmentPeriodService>();

        // GetGrades and GetOcclusionTypes are synchronous and return fixed lists with ids 1 to 3,
        // in this order.
        Assert.Equal([(1, "گرید I"), (2, "گرید II"), (3, "گرید III")], periods.GetGrades().Select(x => (x.Id, x.Title)));
        Assert.Equal([(1, "کلاس I"), (2, "کلاس II"), (3, "کلاس III")], periods.GetOcclusionTypes().Select(x => (x.Id, x.Title)));
        // Nothing in this test sets up SMS for the office, and the send to the patient is refused
        // with BadRequestException.
        await Assert.ThrowsAsync<BadRequestException>(() => periods.SendSmsToPatientAsync(new SendSmsTreatmentPeriodParameters { PatientId = s.Period.PatientId, TreatmentPeriodId = s.Period.Id, OfficeId = s.Office.Id }, "https://clinic.test"));
    }
}
