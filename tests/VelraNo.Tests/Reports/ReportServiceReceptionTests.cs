/*
 * Checks the reception reports of the report service: the unpaged and paged lists, the print
 * totals split into buckets, the supplementary insurance and insurance sums, the two Excel exports
 * and the daily count. Each test saves its own scenario, opens a scope bound to that clinic and
 * reads one report. The expected figures trace back to the scenario reception's amounts.
 */
using VelraNo.Application.DTOs.Requests.Report;
using VelraNo.Application.Exceptions;
using VelraNo.Domain.Entities;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Tests.Reports;

/// <summary>
/// The reception reports: the filtered receptions, their totals and their exports.
/// </summary>
[Collection("Reports")]
public class ReportServiceReceptionTests(ReportsFixture fx)
{
    /// <summary>
    /// Today's range, newest first, optionally narrowed to one patient.
    /// </summary>
    private static GetReceptionReportParams Today(int? patientId = null) =>
        new() { OrderBy = OrderListType.DescendingDate, From = DateTime.Today, UpTo = DateTime.Today, PatientId = patientId };

    [Fact]
    public async Task The_reception_query_keeps_the_center_s_receptions_and_applies_the_filters()
    {
        var s = await ReportScenario.SaveAsync(fx, "RepQuery");
        using var scope = fx.Scope(s.Clinic.Id);
        var reports = ReportScenario.Reports(scope);

        var all = await reports.GetReceptionReportsWithoutPaginateAsync(Today());
        // NotSettled finds nothing, so the scenario reception is not in that financial state.
        var unpaid = await reports.GetReceptionReportsWithoutPaginateAsync(new GetReceptionReportParams
        {
            OrderBy = OrderListType.AscendingDate, From = DateTime.Today, UpTo = DateTime.Today, ReceptionFinancialState = ReceptionFinancialState.NotSettled
        });
        // A patient id 1000 past the scenario patient's matches no reception.
        var otherPatient = await reports.GetReceptionReportsWithoutPaginateAsync(Today(s.Reception.PatientId + 1000));

        Assert.Equal([s.Reception.Id], all.Select(x => x.Id));
        Assert.Empty(unpaid);
        Assert.Empty(otherPatient);
        // An OrderBy value the service does not handle is refused with BadRequestException instead
        // of returning rows.
        await Assert.ThrowsAsync<BadRequestException>(() => reports.GetReceptionReportsWithoutPaginateAsync(new GetReceptionReportParams { OrderBy = (OrderListType)9 }));
    }

    [Fact]
    public async Task The_print_report_lists_the_receptions_and_sums_them_per_bucket()
    {
        var s = await ReportScenario.SaveAsync(fx, "RepPrint");
        using var scope = fx.Scope(s.Clinic.Id);

        var print = await ReportScenario.Reports(scope).GetReceptionReportForPrintAsync(Today());

        Assert.Equal([s.Reception.Id], print.List.Select(x => x.Id));
        // The scenario reception is live, so the Active bucket carries its full figures: 10000
        // services, 3000 patient share, 1000 paid, one bank payment of 1000, 100 center discount
        // and 200 materials.
        var active = print.Totals.Active;
        Assert.Equal((10000L, 3000L, 1000L, 1000L, 100L, 200L), (active.ServicesCost, active.PatientShare, active.Paid, active.Payments, active.CenterDiscount, active.UsedMaterialCost));
        var payment = Assert.Single(active.ReceptionPayments);
        Assert.Equal((s.Bank.Id, "RepPrint Bank", 1000L), (payment.BankId, payment.BankName, payment.Amount));
        // All matches Active here, and the revoked and rental device buckets stay empty.
        Assert.Equal(10000, print.Totals.All.ServicesCost);
        Assert.Equal((0L, 0L), (print.Totals.Revoked.ServicesCost, print.Totals.RentalDevices.ServicesCost));
        Assert.Empty(print.Totals.Revoked.ReceptionPayments);
    }

    [Fact]
    public async Task The_print_report_puts_a_revoked_reception_under_revoked_and_skips_a_negative_patient_share()
    {
        // A deleted reception with a negative patient share, to see which bucket it falls into and
        // whether the negative share is counted.
        var s = await ReportScenario.SaveAsync(fx, "RepPrintRevoked", r => { r.IsDelete = true; r.PatientShare = -200; });
        using var scope = fx.Scope(s.Clinic.Id);

        var totals = (await ReportScenario.Reports(scope).GetReceptionReportForPrintAsync(Today())).Totals;

        // The deleted reception moves to Revoked and still counts in All, which leaves Active at
        // 0.
        Assert.Equal((0L, 10000L, 10000L), (totals.Active.ServicesCost, totals.Revoked.ServicesCost, totals.All.ServicesCost));
        // The -200 patient share is not added, so both buckets stay at 0 instead of going
        // negative.
        Assert.Equal((0L, 0L), (totals.Revoked.PatientShare, totals.All.PatientShare));
        Assert.Empty(totals.Active.ReceptionPayments);
        // Its payment of 1000 follows it into Revoked.
        Assert.Equal(1000, Assert.Single(totals.Revoked.ReceptionPayments).Amount);
    }

    [Fact]
    public async Task The_supplementary_insurance_report_sums_the_receptions_per_supplementary_insurance()
    {
        var s = await ReportScenario.SaveAsync(fx, "RepSupplement");
        using var scope = fx.Scope(s.Clinic.Id);

        var report = await ReportScenario.Reports(scope).GetSupplementaryInsuranceReports(Today());

        var item = Assert.Single(report.Items);
        // SupplementShare is read through Value, so it is nullable. The other figures are the
        // scenario reception's own.
        Assert.Equal(("RepSupplement Supplement", 500L, 3000L, 10000L, 200L), (item.Title, item.SupplementShare.Value, item.PatientShare, item.ServicesCost, item.UsedMaterialCost));
    }

    [Fact]
    public async Task The_reception_exports_write_one_row_per_reception()
    {
        var s = await ReportScenario.SaveAsync(fx, "RepExport");
        using var scope = fx.Scope(s.Clinic.Id);
        var reports = ReportScenario.Reports(scope);

        // The two export methods are each expected to write the patient's full name into a cell.
        var first = ReportScenario.Cells(await reports.GetReceptionReportExportToExcelAsync(Today()));
        var second = ReportScenario.Cells(await reports.ReceptionReportExportToExcelAsync(Today()));

        Assert.Contains("Reza Nazari", first);
        Assert.Contains("Reza Nazari", second);
    }

    [Fact]
    public async Task The_paged_reception_report_counts_the_final_receptions_with_a_referrer_and_totals_their_payments()
    {
        var s = await ReportScenario.SaveAsync(fx, "RepPaged");
        // A second reception of the same patient and doctor that sets no amounts.
        await fx.SaveAsync(new Reception { ClinicId = s.Clinic.Id, PatientId = s.Reception.PatientId, CreatorId = s.Creator.Id, DoctorId = s.Doctor.Id });
        using var scope = fx.Scope(s.Clinic.Id);
        // Each request spans today to tomorrow for the scenario patient and asks for page 1 of 10.
        // Only the doctor id changes.
        GetReceptionReportParams Request(int doctorId) => new()
        {
            From = DateTime.Today, UpTo = DateTime.Today.AddDays(1), PatientId = s.Reception.PatientId, DoctorId = doctorId, CurrentPage = 1, PageSize = 10
        };

        var report = await ReportScenario.Reports(scope).GetReceptionReportsAsync(Request(0));

        // Without a doctor only the reception with a referrer (its external doctor) is listed; with one, the doctor's receptions.
        Assert.Equal(2, (await ReportScenario.Reports(scope).GetReceptionReportsAsync(Request(s.Doctor.Id))).TotalCount);
        Assert.Equal(1, report.TotalCount);
        Assert.Equal([s.Reception.Id], report.Items.Select(x => x.Id));
        // The metadata covers only the listed reception: its 1000 payment through its one bank,
        // and 3000 as the total amount.
        Assert.Equal(1000, report.MetaData.TotalPayments);
        Assert.Equal("RepPaged Bank", Assert.Single(report.MetaData.Payments).BankName);
        Assert.Equal(3000, report.MetaData.TotalAmount);
        Assert.Equal("بیمه X", report.DefaultPatientType);
        // Two patient-type entries each count one reception, and only the second counts it under
        // Cash.
        Assert.Equal([(1, 0), (1, 1)], report.MetaData.PatientTypes.Select(x => (x.Total, x.Cash)));
    }

    [Fact]
    public async Task The_insurance_report_sums_the_done_services_of_the_insured_receptions()
    {
        // The first done service's unit cost is raised, and a second line is added with a 600
        // patient share and a 1400 insurance share.
        var s = await ReportScenario.SaveAsync(fx, "RepInsurance", r =>
        {
            r.DoneServices[0].UnitCost = 5000;
            r.DoneServices.Add(new DoneService { CenterServiceDetail = r.DoneServices[0].CenterServiceDetail, Count = 1, UnitCost = 2000, ServiceCost = 2000, PatientShare = 600, InsuranceShareAmount = 1400 });
        });
        using var scope = fx.Scope(s.Clinic.Id);

        var report = await ReportScenario.Reports(scope).GetInsuranceReports(new GetReceptionReportParams
        {
            From = DateTime.Today, UpTo = DateTime.Today.AddDays(1), PatientId = s.Reception.PatientId, DoctorId = s.Doctor.Id, InsuranceId = s.Insurance.Id
        });

        var item = Assert.Single(report.Items);
        // The shares add up across both lines: 8400 = 7000 + 1400 and 3600 = 3000 + 600. The
        // center discount is the reception's 100, typed as decimal here.
        Assert.Equal((12000L, 12000L, 8400L, 3600L, 100m, "Reza Nazari"), (item.InsuranceService, item.InsuranceBaseRate, item.InsuranceShare, item.PatientShare, item.CenterDiscount, item.PatientName));
    }

    [Fact]
    public async Task The_daily_report_counts_the_day_s_receptions()
    {
        var s = await ReportScenario.SaveAsync(fx, "RepDaily");
        using var scope = fx.Scope(s.Clinic.Id);
        var reports = ReportScenario.Reports(scope);

        var daily = await reports.DailyReceptionReportAsync(Today());
        // Summed over all records, the day holds only the one scenario reception.
        Assert.Equal(1, daily.ReceptionRecords.Sum(x => x.ReceptionCount));
    }
}
