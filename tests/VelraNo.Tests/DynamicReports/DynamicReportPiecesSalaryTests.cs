/*
 * Saves receptions with one done service each, then reads doctor salary reports for Persian year
 * 1403 through DoctorSalaryReportAsync and GetDynamicSalaryReportAsync. Each test pairs a layout
 * DynamicReport, which supplies head titles and types, with a DynamicReportSetting, which supplies
 * child titles and calculation types. It then checks the headers and the formatted row values.
 * Each row holds the doctor's name, one cell per leaf column and a row sum, and the last row
 * totals them.
 */
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.CenterService;
using VelraNo.Domain.Entities.DynamicReport;
using VelraNo.Domain.Entities.RecentlyAdded;
using VelraNo.Shared.AppEnums;
using VelraNo.Tests.Reports;

namespace VelraNo.Tests.DynamicReports;

/// <summary>
/// DynamicReportService.DoctorSalaryReport (DoctorSalaryReportAsync) and .DynamicSalary (GetDynamicSalaryReportAsync): one
/// row per doctor of the year's done services, a cell per leaf column of the setting, a total row.
/// </summary>
[Collection("DynamicReportPieces")]
public class DynamicReportPiecesSalaryTests(DynamicReportPiecesFixture fx)
{
    /// <summary>
    /// Every doctor gets a user of its own, so the doctors in a test are distinct rows.
    /// </summary>
    private static Doctor NewDoctor(string last) =>
        new() { User = ReportScenario.NewUser("Dr", last), MedicalSystemCode = "1", Expertise = new Expertise { Title = "G" } };

    /// <summary>
    /// A reception of the clinic on the given day with one done service whose doctor takes the share.
    /// </summary>
    private static Reception Done(Clinic clinic, Doctor doctor, DateTime date, long share, bool package = false, bool deleted = false) => new()
    {
        Clinic = clinic, Doctor = doctor, ReceptionDate = date, Creator = ReportScenario.NewUser("S", "K"),
        Patient = new Patient { User = ReportScenario.NewUser("P", "N") },
        DoneServices =
        [
            new DoneService
            {
                // The service detail is new for each reception, so a test's services are separate
                // records that share a title and code.
                CenterServiceDetail = new CenterServiceDetail { Clinic = clinic, ServiceDetail = new ServiceDetail { Title = "Visit", NationalCode = "97" } },
                Count = 1, UnitCost = 2000, IsPackage = package, IsDelete = deleted,
                DoneServiceUsers = [new DoneServiceUsers { Doctor = doctor, UserShareAmount = share }]
            }
        ]
    };

    [Fact]
    public async Task The_V2_salary_report_gives_a_cell_per_nested_leaf_of_the_year_s_services()
    {
        var clinic = ReportsFixture.NewClinic("salary2");
        var doctor = NewDoctor("Amini");
        // 1403 runs from 2024-03-20; the 1402 and the deleted services stay out.
        await fx.SaveAllAsync(Done(clinic, doctor, new DateTime(2024, 6, 1), 4000), Done(clinic, doctor, new DateTime(2024, 7, 1), 1500, package: true),
            Done(clinic, doctor, new DateTime(2023, 6, 1), 100), Done(clinic, doctor, new DateTime(2024, 6, 1), 900, deleted: true));
        // The layout's second child nests two leaves. Only the first of them has a type, Discount,
        // and that type is what titles it in the report.
        await fx.SaveAsync(new DynamicReport
        {
            ClinicId = clinic.Id, Title = "layout", ReportType = DynamicReportType.CalculateDoctorSalaryV2,
            Columns = [new() { Id = 1, ColumnType = DynamicReportHeadColumnType.Preliminary, Text = "Salary",
                Children = [new() { Id = 1 }, new() { Id = 2, Children = [new() { Id = 1, ColumnType = DynamicReportChildColumnType.Discount }, new() { Id = 2 }] }] }]
        });
        // The setting's nested leaves carry no text and no column type, only the calculation types
        // Package and DeductedPackage.
        var setting = await fx.SaveAsync(new DynamicReportSetting
        {
            ClinicId = clinic.Id, Title = "s", ReportTitle = "Salaries", ReportType = DynamicReportType.CalculateDoctorSalaryV2, DoctorIds = [],
            Columns = [new() { Id = 1, ColumnType = DynamicReportHeadColumnType.Preliminary, Values = [],
                Children = [new() { Id = 1, ColumnType = DynamicReportChildColumnType.Preliminary, Text = "Visits", CalculationType = CalculationType.Services },
                            new() { Id = 2, ColumnType = DynamicReportChildColumnType.Preliminary, Text = "Packages",
                                Children = [new() { Id = 1, CalculationType = CalculationType.Package }, new() { Id = 2, CalculationType = CalculationType.DeductedPackage }] }] }]
        });

        var reports = fx.Reports(clinic.Id, out var scope);
        using (scope)
        {
            var report = await reports.DoctorSalaryReportAsync(1403, setting.Id);

            // The title is the setting's ReportTitle, not the layout's Title.
            Assert.Equal("Salaries", report.Title);
            var head = Assert.Single(report.Headers);
            Assert.Equal("Salary", head.Title);
            Assert.Equal(["Visits", "Packages"], head.Children.Select(c => c.Title));
            // The nested leaf has no text in the setting, so its title is the one the layout's
            // Discount type gives.
            Assert.Equal("تخفیف", head.Children[1].Children[0].Title);
            Assert.Equal(2, report.List.Count);
            // Services is 4000, from the June service. Package is 1500, from the July package.
            // DeductedPackage is 2000, the package's UnitCost of 2000 at Count 1. The row sum is
            // 4000 + 1500 + 2000 = 7500. The 1402 service and the deleted service add nothing.
            Assert.Equal(["Dr Amini", "۴,۰۰۰", "۱,۵۰۰", "۲,۰۰۰", "۷,۵۰۰"], report.List[0].Values);
            // The total row is read by its "row-sum" key; with one doctor it equals that doctor's
            // sum.
            Assert.Equal("۷,۵۰۰", report.List[1]["row-sum"]);
        }
    }

    [Fact]
    public async Task The_dynamic_salary_report_rows_each_doctor_s_own_services_and_skips_heads_without_children()
    {
        var clinic = ReportsFixture.NewClinic("salary");
        Doctor amini = NewDoctor("Amini"), rad = NewDoctor("Rad");
        await fx.SaveAllAsync(Done(clinic, amini, new DateTime(2024, 6, 1), 4000), Done(clinic, rad, new DateTime(2024, 6, 2), 3000));
        await fx.SaveAsync(new DynamicReport
        {
            ClinicId = clinic.Id, Title = "Dynamic salary", ReportType = DynamicReportType.DynamicSalary,
            Columns = [new() { Id = 1, ColumnType = DynamicReportHeadColumnType.Custom, Text = "Name" },
                       new() { Id = 2, ColumnType = DynamicReportHeadColumnType.Custom, Text = "Pay", Children = [new() { Id = 1 }] }]
        });
        // Head 1 has no children in the setting, so it adds no cell; each row still starts with
        // the name cell.
        var setting = await fx.SaveAsync(new DynamicReportSetting
        {
            ClinicId = clinic.Id, Title = "s", ReportType = DynamicReportType.DynamicSalary, DoctorIds = [],
            Columns = [new() { Id = 1, ColumnType = DynamicReportHeadColumnType.Custom },
                       new() { Id = 2, ColumnType = DynamicReportHeadColumnType.Custom,
                           Children = [new() { Id = 1, ColumnType = DynamicReportChildColumnType.Custom, Text = "Visits", CalculationType = CalculationType.Services }] }]
        });

        var reports = fx.Reports(clinic.Id, out var scope);
        using (scope)
        {
            // The method takes the setting id as a byte.
            var report = await reports.GetDynamicSalaryReportAsync((byte)setting.Id, 1403);

            Assert.Equal("Dynamic salary", report.Title);
            Assert.Equal(["Name", "Pay"], report.Headers.Select(h => h.Title));
            Assert.Equal("Visits", report.Headers[1].Children.Single().Title);
            // Each row holds the name, the single Visits leaf and the row sum, so both numbers
            // match; the total is 4000 + 3000 = 7000. Order makes the check independent of the
            // order in which rows come back.
            Assert.Equal(["Dr Amini|۴,۰۰۰|۴,۰۰۰", "Dr Rad|۳,۰۰۰|۳,۰۰۰", "جمع کل|۷,۰۰۰|۷,۰۰۰"],
                report.List.Select(r => string.Join("|", r.Values)).Order());

            // A setting of another report type, or none, gives an empty report.
            var other = await fx.SaveAsync(new DynamicReportSetting { ClinicId = clinic.Id, Title = "o", ReportType = DynamicReportType.CenterIncome, DoctorIds = [] });
            Assert.Empty((await reports.GetDynamicSalaryReportAsync((byte)other.Id, 1403)).Headers);
        }
    }
}
