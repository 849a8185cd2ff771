/*
 * Exercises the treatment period service's update against a real database through the shared
 * ReserveTimes fixture. Each test builds a fresh office and period with SavedPeriodAsync, opens a
 * scope bound to that office, calls the service, then reads rows back without tracking. The update
 * tests pin down several rules: how sent session rows are matched to stored sessions by Id, which
 * stored sessions are deleted, how new sessions are priced and placed, and that a refused request
 * changes nothing. The last test checks that log entries carry the scope's user as their creator.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.DTOs.Requests.TreatmentPeriod;
using VelraNo.Application.DTOs.Requests.TreatmentPeriodLog;
using VelraNo.Application.Exceptions;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.CenterService;
using VelraNo.Domain.Entities.Departments;
using VelraNo.Domain.Entities.Physiotherapy;
using VelraNo.Domain.Entities.RecentlyAdded;

namespace VelraNo.Tests.ReserveTimes;

/// <summary>
/// Tests in one xUnit collection share the fixture and run one after another, so each test works
/// only on the rows of the new office it saves.
/// </summary>
[Collection("ReserveTimes")]
public class TreatmentPeriodUpdateTests(ReserveTimesFixture fx)
{
    /// <summary>
    /// Fixed date for the period's sessions and shift range. The free-time test is the exception:
    /// it places its doctor's shift relative to today instead.
    /// </summary>
    private static readonly DateTime Day = new(2033, 5, 2);

    /// <summary>
    /// An office's treatment period with a visited session (08:00), a plain one (08:20) and a draft, on a doctor shift
    /// range of Day; a service of the office costing 250,000 and an assistant.
    /// </summary>
    private async Task<(Office Office, TreatmentPeriod Period, int Range, DoctorReserveTime Visited, DoctorReserveTime Plain, CenterServiceDetail Service, User Assistant)> SavedPeriodAsync()
    {
        var office = await fx.SaveAsync(new Office { Title = "Physio", City = new City { Name = "Ilam", State = new State { Name = "Ilam", Organization = new Organization { Name = "Health" } } } });
        await fx.SaveAsync(new CenterSetting { OfficeId = office.Id });
        var shift = await fx.SaveAsync(new CenterDoctorShift
        {
            Department = new Department { Title = "physio", OfficeId = office.Id }, StartDate = Day, EndDate = Day,
            Ranges = [new CenterDoctorShiftRange { Date = Day, StartTime = new TimeSpan(8, 0, 0), EndTime = new TimeSpan(12, 0, 0) }]
        });
        // The range Id is only set once the shift is saved. Every stored session and every update
        // row refers to this one range.
        var range = shift.Ranges[0].Id;
        var period = await fx.SaveAsync(new TreatmentPeriod
        {
            OfficeId = office.Id, Title = "knee",
            Patient = new Patient { User = new User { FirstName = "Kian", LastName = "Test", UniqueId = Guid.NewGuid() } },
            InsuranceContract = new InsuranceContract { MainCenterTariff = new CenterTariff { Title = "Base" }, StartDate = Day, EndDate = Day.AddYears(1) },
            TreatmentPeriodTempTimes = [new TreatmentPeriodTempTime { Number = 1 }]
        });
        // Marked visited, this is the session that an update must keep; the refusal test drops it
        // to prove that.
        var visited = await fx.SaveAsync(new DoctorReserveTime { OfficeId = office.Id, PatientId = period.PatientId, TreatmentPeriodId = period.Id, CenterDoctorShiftRangeId = range, Date = Day, Time = new TimeSpan(8, 0, 0), Visited = true });
        // Not visited, so an update that leaves this session out is allowed to delete it.
        var plain = await fx.SaveAsync(new DoctorReserveTime { OfficeId = office.Id, PatientId = period.PatientId, TreatmentPeriodId = period.Id, CenterDoctorShiftRangeId = range, Date = Day, Time = new TimeSpan(8, 20, 0) });
        var service = await fx.SaveAsync(new CenterServiceDetail { OfficeId = office.Id, ServiceCost = 250_000, ServiceDetail = new ServiceDetail { Title = "laser" } });
        // The visited session's stored service costs 100,000, below the catalog's 250,000, so a
        // test can tell a kept price from a recomputed one.
        await fx.SaveAsync(new TreatmentPeriodTimeService { OfficeId = office.Id, TreatmentPeriodTimeId = visited.Id, CenterServiceDetailId = service.Id, ServiceCost = 100_000 });
        var assistant = await fx.SaveAsync(new User { FirstName = "Mina", LastName = "Aide", UniqueId = Guid.NewGuid() });
        return (office, period, range, visited, plain, service, assistant);
    }

    /// <summary>
    /// Builds an update carrying the period's own contract and patient with exactly the given
    /// session rows. Rows with an Id refer to stored sessions, and rows without one become new
    /// sessions.
    /// </summary>
    private static UpdateTreatmentPeriodDto Update(TreatmentPeriod period, params TreatmentPeriodTimesDto[] times) =>
        new() { Id = period.Id, InsuranceContractId = period.InsuranceContractId, PatientId = period.PatientId, TreatmentPeriodTimes = [.. times] };

    [Fact]
    public async Task An_update_keeps_the_sent_sessions_drops_the_others_adds_the_new_priced_and_replaces_the_drafts()
    {
        var s = await SavedPeriodAsync();
        using var scope = fx.Scope(0, s.Office.Id);
        // The visited session is sent moved to 9:00 with its service, the plain session is left
        // out, and a new row without an Id asks for a session at 9:20 with the same catalog
        // service.
        var request = Update(s.Period,
            new TreatmentPeriodTimesDto { Id = s.Visited.Id, Date = Day, Time = new TimeSpan(9, 0, 0), CenterDoctorShiftRangeId = s.Range, TreatmentPeriodTimeServices = [new TreatmentPeriodTimeServiceDto { CenterServiceDetailId = s.Service.Id, TreatmentPeriodTimeId = s.Visited.Id }] },
            new TreatmentPeriodTimesDto { Date = Day, Time = new TimeSpan(9, 20, 0), CenterDoctorShiftRangeId = s.Range, TreatmentPeriodTimeServices = [new TreatmentPeriodTimeServiceDto { CenterServiceDetailId = s.Service.Id }] });
        // A single draft naming the assistant; afterwards it must be the period's only draft, so
        // the draft saved with the period is replaced, not kept.
        request.TreatmentPeriodTempTimes = [new TreatmentPeriodTempTimeDto { ActionStatus = "PassengerTransport", AssistantId = s.Assistant.Id }];

        await scope.ServiceProvider.GetRequiredService<ITreatmentPeriodService>().UpdateAsync(request);

        var context = fx.Context(scope);
        var sessions = await context.DoctorReserveTimes.AsNoTracking().Include(x => x.TreatmentPeriodTimeServices)
            .Where(x => x.TreatmentPeriodId == s.Period.Id).OrderBy(x => x.Time).ToListAsync();
        // 9:00 and 9:20 are 540 and 560 minutes. The first row still has the visited session's Id,
        // so that session was updated in place rather than recreated.
        Assert.Equal([(s.Visited.Id, 540), (sessions[1].Id, 560)], sessions.Select(x => (x.Id, (int)x.Time.Value.TotalMinutes)));
        // The plain session, absent from the request, is gone.
        Assert.False(await context.DoctorReserveTimes.AnyAsync(x => x.Id == s.Plain.Id));
        // The kept session's service stays at its stored 100,000, while the new session is priced
        // at the catalog's 250,000.
        Assert.Equal([100_000, 250_000], sessions.Select(x => x.TreatmentPeriodTimeServices.Single().ServiceCost));
        var drafts = await context.TreatmentPeriodTempTimes.AsNoTracking().Where(x => x.TreatmentPeriodId == s.Period.Id).ToListAsync();
        Assert.Equal([s.Assistant.Id], drafts.Select(x => x.AssistantId));
        // The new session takes its office and patient from the period, since the request row sets
        // neither.
        Assert.Equal((s.Office.Id, s.Period.PatientId), (sessions[1].OfficeId, sessions[1].PatientId));
        // The session the update created can then be deleted by its Id.
        await scope.ServiceProvider.GetRequiredService<ITreatmentPeriodService>().DeleteTreatmentPeriodTimeAsync(sessions[1].Id);
        Assert.False(await context.DoctorReserveTimes.AnyAsync(x => x.Id == sessions[1].Id));
    }

    [Fact]
    public async Task An_update_refuses_dropping_a_visited_session_a_foreign_session_and_a_session_without_one_provider()
    {
        var s = await SavedPeriodAsync();
        using var scope = fx.Scope(0, s.Office.Id);
        var periods = scope.ServiceProvider.GetRequiredService<ITreatmentPeriodService>();
        // A session of the same office that belongs to no treatment period and no patient.
        var foreign = await fx.SaveAsync(new DoctorReserveTime { OfficeId = s.Office.Id, Date = Day });
        // Builds a row that keeps a stored session by Id at 8:00 in the period's range, with no
        // services.
        TreatmentPeriodTimesDto Kept(int id) => new() { Id = id, Date = Day, Time = new TimeSpan(8, 0, 0), CenterDoctorShiftRangeId = s.Range, TreatmentPeriodTimeServices = [] };

        // Refused because the only row keeps the plain session and so drops the visited one.
        await Assert.ThrowsAsync<BadRequestException>(() => periods.UpdateAsync(Update(s.Period, Kept(s.Plain.Id))));
        // Refused because the request carries no session rows at all.
        await Assert.ThrowsAsync<BadRequestException>(() => periods.UpdateAsync(new() { Id = s.Period.Id, InsuranceContractId = s.Period.InsuranceContractId, PatientId = s.Period.PatientId }));
        // Refused because one row points at a session outside this period.
        await Assert.ThrowsAsync<BadRequestException>(() => periods.UpdateAsync(Update(s.Period, Kept(s.Visited.Id), Kept(foreign.Id))));
        // Refused because the new row names neither a doctor nor a range, so nobody provides the
        // session.
        await Assert.ThrowsAsync<BadRequestException>(() => periods.UpdateAsync(Update(s.Period, Kept(s.Visited.Id), new TreatmentPeriodTimesDto { Date = Day })));
        // Refused because the new row names both a doctor and an assistant.
        await Assert.ThrowsAsync<BadRequestException>(() => periods.UpdateAsync(Update(s.Period, Kept(s.Visited.Id), new TreatmentPeriodTimesDto { Date = Day, DoctorId = 1, AssistantId = 1 })));

        // Both stored sessions remain after every refusal, so a refused update leaves the period's
        // sessions untouched.
        Assert.Equal(2, await fx.Context(scope).DoctorReserveTimes.CountAsync(x => x.TreatmentPeriodId == s.Period.Id));
    }

    [Fact]
    public async Task Sessions_of_one_doctor_sent_without_a_shift_range_take_different_free_times()
    {
        var s = await SavedPeriodAsync();
        // A third stored session at 8:40, so that two non-visited sessions can be sent back for
        // the same doctor.
        var second = await fx.SaveAsync(new DoctorReserveTime { OfficeId = s.Office.Id, PatientId = s.Period.PatientId, TreatmentPeriodId = s.Period.Id, CenterDoctorShiftRangeId = s.Range, Date = Day, Time = new TimeSpan(8, 40, 0) });
        // The doctor's shift is two days from today, not on Day; the asserted dates show where the
        // sessions were moved.
        var day = DateTime.Today.AddDays(2);
        // Visits of 20 minutes split the 8:00 to 9:00 range into slots at 8:00, 8:20 and 8:40.
        var doctor = await fx.SaveAsync(new Doctor { MedicalSystemCode = "7", DurationOfVisit = 20, User = new User { FirstName = "Dr", LastName = "Free", UniqueId = Guid.NewGuid() }, Expertise = new Expertise { Title = "e" } });
        await fx.SaveAsync(new CenterDoctorShift
        {
            Department = new Department { Title = "physio", OfficeId = s.Office.Id }, StartDate = day, EndDate = day,
            Ranges = [new CenterDoctorShiftRange { Date = day, StartTime = new TimeSpan(8, 0, 0), EndTime = new TimeSpan(9, 0, 0), Persons = [new CenterDoctorShiftRangePeron { DoctorId = doctor.Id }] }]
        });
        using var scope = fx.Scope(0, s.Office.Id);
        // Only the visited session keeps its date, time and range. The other two name just the
        // doctor, so the service must choose a slot for each of them.
        var request = Update(s.Period,
            new TreatmentPeriodTimesDto { Id = s.Visited.Id, Date = Day, Time = new TimeSpan(8, 0, 0), CenterDoctorShiftRangeId = s.Range, TreatmentPeriodTimeServices = [] },
            new TreatmentPeriodTimesDto { Id = s.Plain.Id, DoctorId = doctor.Id, TreatmentPeriodTimeServices = [] },
            new TreatmentPeriodTimesDto { Id = second.Id, DoctorId = doctor.Id, TreatmentPeriodTimeServices = [] });

        await scope.ServiceProvider.GetRequiredService<ITreatmentPeriodService>().UpdateAsync(request);

        // Both sessions land on the shift's date at 480 and 500 minutes (8:00 and 8:20), which are
        // the first two slots, and they never share a slot.
        Assert.Equal([(day, 480), (day, 500)], (await fx.Context(scope).DoctorReserveTimes.AsNoTracking().Where(x => x.TreatmentPeriodId == s.Period.Id && x.DoctorId == doctor.Id)
            .OrderBy(x => x.Time).ToListAsync()).Select(x => (x.Date, (int)x.Time.Value.TotalMinutes)));
    }

    [Fact]
    public async Task A_log_is_added_to_its_treatment_period_by_the_current_user()
    {
        var s = await SavedPeriodAsync();
        // The scope's first argument is the current user; here it is the assistant, whose Id both
        // logs must carry as creator.
        using var scope = fx.Scope(s.Assistant.Id, s.Office.Id);
        var logs = scope.ServiceProvider.GetRequiredService<ITreatmentPeriodLogService>();

        await logs.AddAsync(new AddTreatmentPeriodLogDto { Text = "first", TreatmentPeriodId = s.Period.Id });
        await logs.AddAsync(new AddTreatmentPeriodLogDto { Text = "second", TreatmentPeriodId = s.Period.Id });

        // Ordering by Id compares the entries in the order they were added.
        var saved = await fx.Context(scope).TreatmentPeriodLogs.AsNoTracking().Where(x => x.TreatmentPeriodId == s.Period.Id).OrderBy(x => x.Id).ToListAsync();
        Assert.Equal([("first", s.Assistant.Id), ("second", s.Assistant.Id)], saved.Select(x => (x.Text, x.CreatorId)));
    }
}
