/*
 * Checks the query builders of the report service. GetReceptionReportsQuery composes filters onto
 * a reception query the caller supplies, and GetDoneServicesQuery builds a done-services query
 * from a request alone. The tests run the queries directly with ToListAsync or CountAsync, so each
 * filter can be checked by itself against a single scenario reception dated today.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using VelraNo.Application.DTOs.Requests.Report;
using VelraNo.Persistence.DataContext;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Tests.Reports;

/// <summary>
/// The report queries the contract hands out for callers to compose: receptions and done services.
/// </summary>
[Collection("Reports")]
public class ReportServiceQueryTests(ReportsFixture fx)
{
    [Fact]
    public async Task The_reception_query_narrows_a_given_query_by_patient_name_prescription_and_insurance()
    {
        // The scenario reception gets an electronic prescription id, so HaveElectronicPrescribe
        // true should keep it and false should drop it.
        var s = await ReportScenario.SaveAsync(fx, "QueryReception", r => r.EprscId = "E-1");
        using var scope = fx.Scope(s.Clinic.Id);
        var reports = ReportScenario.Reports(scope);
        // The caller's query is already limited to the clinic, and the service narrows that query
        // instead of starting from all receptions.
        var receptions = scope.ServiceProvider.GetRequiredService<ApplicationDbContext>().Receptions.Where(x => x.ClinicId == s.Clinic.Id);

        var all = await reports.GetReceptionReportsQuery(receptions, new GetReceptionReportParams { From = DateTime.Today, UpTo = DateTime.Today }).ToListAsync();
        // All three filters match the saved reception: its patient's last name, its prescription
        // id and its insurance. So the count is 1.
        var named = await reports.GetReceptionReportsQuery(receptions, new GetReceptionReportParams { From = DateTime.Today, UpTo = DateTime.Today, PatientName = "Nazari", HaveElectronicPrescribe = true, InsuranceIds = [s.Insurance.Id] }).CountAsync();
        var withoutPrescription = await reports.GetReceptionReportsQuery(receptions, new GetReceptionReportParams { From = DateTime.Today, UpTo = DateTime.Today, HaveElectronicPrescribe = false }).CountAsync();
        var otherName = await reports.GetReceptionReportsQuery(receptions, new GetReceptionReportParams { From = DateTime.Today, UpTo = DateTime.Today, PatientName = "Nobody" }).CountAsync();
        // A range of yesterday alone leaves out today's reception.
        var yesterday = await reports.GetReceptionReportsQuery(receptions, new GetReceptionReportParams { From = DateTime.Today.AddDays(-1), UpTo = DateTime.Today.AddDays(-1) }).CountAsync();

        Assert.Equal([s.Reception.Id], all.Select(x => x.Id));
        Assert.Equal((1, 0, 0, 0), (named, withoutPrescription, otherName, yesterday));
    }

    [Fact]
    public async Task The_done_services_query_filters_by_reception_status_and_result()
    {
        // The scenario's first done service is marked Answered, which the status filters below are
        // tested against.
        var s = await ReportScenario.SaveAsync(fx, "QueryDone", r => r.DoneServices[0].StatusId = LabTestStatus.Answered);
        using var scope = fx.Scope(s.Clinic.Id);
        var reports = ReportScenario.Reports(scope);
        // A local function hands out a fresh request each time, because the requests below are
        // changed after creation and must not share state.
        GetReceptionDoneServicesReportParams Request() => new() { OrderBy = OrderListType.DescendingDate, From = DateTime.Today, UpTo = DateTime.Today };

        var answered = await reports.GetDoneServicesQuery(Request()).CountAsync();
        var byReception = Request(); byReception.ReceptionId = s.Reception.Id; byReception.StatusId = LabTestStatus.Answered;
        var sampled = Request(); sampled.StatusId = LabTestStatus.Sampled;
        var withResult = Request(); withResult.HaveResult = true;

        Assert.Equal(1, answered);
        Assert.Equal(1, await reports.GetDoneServicesQuery(byReception).CountAsync());
        Assert.Equal(0, await reports.GetDoneServicesQuery(sampled).CountAsync());
        // HaveResult true gives 0 even for the answered service, since no result is saved for it.
        Assert.Equal(0, await reports.GetDoneServicesQuery(withResult).CountAsync());
    }

    [Fact]
    public async Task A_patient_custom_id_of_zero_keeps_the_date_range()
    {
        var s = await ReportScenario.SaveAsync(fx, "QueryCustomZero");
        using var scope = fx.Scope(s.Clinic.Id);
        var receptions = scope.ServiceProvider.GetRequiredService<ApplicationDbContext>().Receptions.Where(x => x.ClinicId == s.Clinic.Id);

        // PatientCustomId 0 is set alongside yesterday's range. The count of 0 shows that the zero
        // id does not lift the date filter, which would let today's reception through.
        var yesterday = await ReportScenario.Reports(scope).GetReceptionReportsQuery(receptions, new GetReceptionReportParams
        {
            From = DateTime.Today.AddDays(-1), UpTo = DateTime.Today.AddDays(-1), PatientCustomId = 0
        }).CountAsync();

        Assert.Equal(0, yesterday);
    }
}
