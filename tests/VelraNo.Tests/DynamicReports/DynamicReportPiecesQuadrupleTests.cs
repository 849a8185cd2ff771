/*
 * Checks the monthly insurer-referral report built from saved receptions. A layout DynamicReport
 * gives titles and widths, a DynamicReportSetting picks doctors, insurers and services, and
 * SecondServiceSendToQuadruple combines them for Persian year 1403, month 3. Cells come back as
 * Persian-digit strings with thousands separators: one row for each setting doctor, then a total
 * row.
 */
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.CenterService;
using VelraNo.Domain.Entities.DynamicReport;
using VelraNo.Shared.AppEnums;
using VelraNo.Tests.Reports;

namespace VelraNo.Tests.DynamicReports;

/// <summary>
/// DynamicReportService.SecondServiceSendToQuadruple: the monthly per-doctor report of receptions sent on to the insurers.
/// </summary>
[Collection("DynamicReportPieces")]
public class DynamicReportPiecesQuadrupleTests(DynamicReportPiecesFixture fx)
{
    [Fact]
    public async Task Each_setting_doctor_gets_a_row_of_the_month_s_insurance_shares_then_a_total_row()
    {
        var clinic = ReportsFixture.NewClinic("quad");
        var doctor = new Doctor { User = ReportScenario.NewUser("Dr", "Amini"), MedicalSystemCode = "1", Expertise = new Expertise { Title = "G" } };
        var insurance = new Insurance { Name = "Tamin", CenterCode = "T" };
        var visit = new ServiceDetail { Title = "Visit", NationalCode = "97" };
        // Every reception shares the clinic, doctor and insurer, so the month's rows differ only
        // by date, share and done services.
        Reception Reception(DateTime date, long share) => new()
        {
            Clinic = clinic, Doctor = doctor, Insurance = insurance, ReceptionDate = date, InsuranceShare = share,
            Creator = ReportScenario.NewUser("S", "K"), Patient = new Patient { User = ReportScenario.NewUser("P", "N") }
        };
        // Khordad 1403 runs from 2024-05-21 to 2024-06-20; the Tir reception stays out.
        var withVisit = Reception(new DateTime(2024, 6, 1), 7000);
        withVisit.DoneServices = [new DoneService { CenterServiceDetail = new CenterServiceDetail { Clinic = clinic, ServiceDetail = visit }, Count = 1 }];
        // The 18:00 reception on the month's last day must count, so the range covers that whole
        // day; the 2024-07-01 reception falls in the next month.
        await fx.SaveAllAsync(withVisit, Reception(new DateTime(2024, 6, 20, 18, 0, 0), 500), Reception(new DateTime(2024, 7, 1), 1000));
        await fx.SaveAsync(new DynamicReport
        {
            ClinicId = clinic.Id, Title = "layout", ReportType = DynamicReportType.SecondServiceSendToQuadruple,
            Columns = [new() { Id = 1, ColumnType = DynamicReportHeadColumnType.Title, Text = "Doctor" },
                       new() { Id = 2, ColumnType = DynamicReportHeadColumnType.Insurance, Children = [new() { Id = 1, Width = 80 }] },
                       new() { Id = 3, ColumnType = DynamicReportHeadColumnType.SewaServiceType, Text = "Sewa", Children = [new() { Id = 1 }] }]
        });
        // DoctorIds holds an id that no doctor has; it still gets a row, named by the bare id,
        // with zero cells.
        var setting = await fx.SaveAsync(new DynamicReportSetting
        {
            ClinicId = clinic.Id, Title = "s", ReportType = DynamicReportType.SecondServiceSendToQuadruple, DoctorIds = [doctor.Id, 999999],
            Columns = [new() { Id = 1, ColumnType = DynamicReportHeadColumnType.Title },
                       new() { Id = 2, ColumnType = DynamicReportHeadColumnType.Insurance, Values = [insurance.Id],
                               Children = [new() { Id = 1, ColumnType = DynamicReportChildColumnType.PatientInsuranceShare, Values = [] }] },
                       // Only receptions with a done service of the chosen service count here.
                       new() { Id = 3, ColumnType = DynamicReportHeadColumnType.SewaServiceType, Values = [visit.Id, 0], Text = "Visits",
                               Children = [new() { Id = 1, ColumnType = DynamicReportChildColumnType.PatientInsuranceShare, Values = [] }] }]
        });

        // The returned scope owns the service, so it is disposed only after every call below.
        var reports = fx.Reports(clinic.Id, out var scope);
        using (scope)
        {
            var report = await reports.SecondServiceSendToQuadruple(setting.Id, 1403, 3);

            Assert.Equal("layout", report.Title);
            // The head titles come from three places: the layout's text, the insurer's name where
            // the layout has no text, and the setting's text in place of the layout's.
            Assert.Equal(["Doctor", "Tamin", "Visits"], report.Headers.Select(h => h.Title));
            Assert.Equal(80, report.Headers[1].Children.Single().Width);
            Assert.Equal(3, report.List.Count);
            // The insurance cell is 7000 + 500 = 7500. The Visits cell counts only the reception
            // with the chosen service, 7000. The last cell is the row sum, 7500 + 7000 = 14500.
            Assert.Equal(["Dr Amini", "۷,۵۰۰", "۷,۰۰۰", "۱۴,۵۰۰"], report.List[0].Values);
            Assert.Equal(["999999", "۰", "۰", "۰"], report.List[1].Values);
            // Total row cells are keyed "c-" plus the head id, and c-1 holds the total label.
            Assert.Equal("۷,۵۰۰", report.List[2]["c-2"]);
            Assert.Equal("جمع کل", report.List[2]["c-1"]);

            // A month the Persian year doesn't have throws; an unknown setting gives an empty report.
            await Assert.ThrowsAsync<InvalidOperationException>(() => reports.SecondServiceSendToQuadruple(setting.Id, 1403, 13));
            Assert.Empty((await reports.SecondServiceSendToQuadruple(-1, 1403, 3)).Headers);
        }
    }
}
