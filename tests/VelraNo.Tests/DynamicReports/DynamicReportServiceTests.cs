/*
 * Drives the dynamic report service through the app's container, with a request whose user carries
 * one claim, the clinic id, that places it at a clinic. Each test builds its clinic, users,
 * patients, receptions and report settings as an unsaved object graph, saves it in one go with
 * SaveAllAsync, then opens a scope at the clinic and checks the report's rows. The yearly and
 * monthly reports are asked for by Persian year and month, so receptions are dated to fall inside
 * or outside 1403, which runs from 20 March 2024 to 20 March 2025. Computed cells are read from
 * Rows[2], in setting order.
 */
using System.Security.Claims;
using DNTPersianUtils.Core;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.DTOs.Requests.DynamicReport;
using VelraNo.Application.DTOs.Requests.DynamicReportSetting;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.CenterService;
using VelraNo.Domain.Entities.Departments;
using VelraNo.Domain.Entities.DynamicReport;
using VelraNo.Domain.Entities.RecentlyAdded;
using VelraNo.Shared.AppEnums;
using VelraNo.Shared.Common;
using VelraNo.Tests.Reports;

namespace VelraNo.Tests.DynamicReports;

/// <summary>
/// A fixture with a database of its own, adding helpers that open a request at a clinic and build
/// the receptions, patients and setting cells the tests save.
/// </summary>
public sealed class DynamicReportFixture() : GroupFixture("velrano_dynamic_reports")
{
    /// <summary>
    /// The dynamic report service of a request made at the given clinic.
    /// </summary>
    public (IServiceScope Scope, IDynamicReportService Service) At(Clinic clinic)
    {
        // The caller owns the returned scope and must dispose it; the service resolved from it
        // shares its lifetime.
        var scope = Factory.Services.CreateScope();
        // The request's user is authenticated under the Bearer type, with the clinic id as its one
        // claim.
        scope.ServiceProvider.GetRequiredService<IHttpContextAccessor>().HttpContext = new DefaultHttpContext
        {
            User = new ClaimsPrincipal(new ClaimsIdentity([new Claim(CustomClaimTypes.ClinicId, clinic.Id.ToString())], "Bearer"))
        };
        return (scope, scope.ServiceProvider.GetRequiredService<IDynamicReportService>());
    }

    /// <summary>
    /// Saves the entities and what they reach in one go, so shared objects are saved once.
    /// </summary>
    public async Task SaveAllAsync(params object[] entities)
    {
        using var scope = Factory.Services.CreateScope();
        var context = Context(scope);
        // AddRange walks each entity's navigations, so users, patients, services and departments
        // reached through a reception are inserted with it.
        context.AddRange(entities);
        await context.SaveChangesAsync();
    }

    /// <summary>
    /// The given lines are copied into a new collection that becomes the reception's DoneServices.
    /// </summary>
    public static Reception Reception(Clinic clinic, User creator, Patient patient, DateTime date, params DoneService[] lines) =>
        new() { Clinic = clinic, Creator = creator, Patient = patient, ReceptionDate = date, DoneServices = [.. lines] };

    /// <summary>
    /// Each patient gets a new user, so patients in one graph are distinct rows.
    /// </summary>
    public static Patient NewPatient(string name) => new() { User = ReportScenario.NewUser(name, "P") };

    /// <summary>
    /// The cell's text is its calculation type's name; section and disable stay null unless given.
    /// </summary>
    public static DynamicReportSettingDataChildType Cell(int id, CalculationType type, DynamicReportSection? section = null, bool? disable = null) =>
        new() { Id = id, Text = type.ToString(), CalculationType = type, Section = section, Disable = disable };
}

/// <summary>
/// DynamicReportService through the start's container: layouts, the yearly and monthly reports and
/// the centre income table, on data each test saves first at a clinic of its own.
/// </summary>
public class DynamicReportServiceTests(DynamicReportFixture fx) : IClassFixture<DynamicReportFixture>
{
    [Fact]
    public async Task A_layout_is_saved_replaced_whole_and_read_back_and_drops_the_old_settings_of_its_type()
    {
        // The clinic isn't saved yet; saving the old setting inserts it too and gives it the id
        // the request needs.
        var clinic = ReportsFixture.NewClinic("dyn-layout");
        // A Financial setting saved before the layout, which creating the Financial layout must
        // remove.
        var old = await fx.SaveAsync(new DynamicReportSetting { Clinic = clinic, Title = "old", ReportType = DynamicReportType.Financial });
        var (scope, service) = fx.At(clinic);
        using var _ = scope;

        // Columns nest three levels: a head column, a child and a grandchild.
        await service.CreateAsync(new UpdateDynamicReportDto
        {
            Title = "t1", ReportType = DynamicReportType.Financial,
            Columns = [new() { Text = "h", ColumnType = DynamicReportHeadColumnType.Doctor, Children = [new() { ColumnType = DynamicReportChildColumnType.Bank, Children = [new() { ColumnType = DynamicReportChildColumnType.Count }] }] }]
        });
        var read = await service.GetAsync(DynamicReportType.Financial);
        Assert.Equal("t1", read.Title);
        // The grandchild's column type survives the round trip.
        Assert.Equal(DynamicReportChildColumnType.Count, read.Columns.Single().Children.Single().Children.Single().ColumnType);
        Assert.False(fx.Context(scope).DynamicReportSettings.Any(x => x.Id == old.Id));

        // A second create for the same type replaces the whole layout rather than adding to it.
        await service.CreateAsync(new UpdateDynamicReportDto { Title = "t2", ReportType = DynamicReportType.Financial, Columns = [new() { Text = "a" }, new() { Text = "b" }] });
        Assert.Equal(["a", "b"], (await service.GetAsync(DynamicReportType.Financial)).Columns.Select(x => x.Text));
        // Single proves the clinic has one layout row; the stored columns are numbered from 1 in
        // the order given.
        Assert.Equal([1, 2], fx.Context(scope).DynamicReports.Single(x => x.ClinicId == clinic.Id).Columns.Select(x => x.Id));
        // A type with no layout reads back as a result with a null title, not an exception.
        Assert.Null((await service.GetAsync(DynamicReportType.DynamicSalary)).Title);
    }

    /// <summary>
    /// The Persian year 1403: a cash reception (a service line 2 x 5000, discount 1000, a cost of 700), a cash one of the
    /// laboratory (a line 3000) and an insured one (supplement share 400); a 1402 and a cancelled reception stay out.
    /// </summary>
    private async Task<Clinic> SaveIncomeYearAsync(string name, DynamicReportSetting setting)
    {
        // Everything hangs off this new clinic, so the graph saved at the end inserts it with the
        // rest.
        var clinic = ReportsFixture.NewClinic(name);
        var creator = ReportScenario.NewUser("C", name);
        var service = new CenterServiceDetail { Clinic = clinic, ServiceDetail = new ServiceDetail { Title = name } };
        // 25 March 2024 falls in 1403; its line gives 2 × 5000 = 10000 of services.
        var cash = DynamicReportFixture.Reception(clinic, creator, DynamicReportFixture.NewPatient("a"), new DateTime(2024, 3, 25),
            new DoneService { CenterServiceDetail = service, Count = 2, UnitCost = 5000 });
        cash.CenterDiscount = 1000;
        var laboratory = DynamicReportFixture.Reception(clinic, creator, DynamicReportFixture.NewPatient("e"), new DateTime(2024, 4, 1),
            new DoneService { CenterServiceDetail = service, Count = 1, UnitCost = 3000 });
        // The laboratory department marks this reception's 3000 as laboratory income.
        laboratory.Department = new Department { Title = name, Clinic = clinic, Type = DepartmentType.Laboratory };
        var insured = DynamicReportFixture.Reception(clinic, creator, DynamicReportFixture.NewPatient("b"), new DateTime(2024, 5, 1),
            new DoneService { CenterServiceDetail = service, Count = 1, UnitCost = 2000, SupplementInsuranceShareAmount = 400 });
        // Having an insurance makes this reception insured rather than cash.
        insured.Insurance = new Insurance { Name = name, CenterCode = name };
        // 1 June 2023 is in 1402, so its 99999 must not appear in any 1403 figure.
        var before = DynamicReportFixture.Reception(clinic, creator, DynamicReportFixture.NewPatient("c"), new DateTime(2023, 6, 1),
            new DoneService { CenterServiceDetail = service, Count = 1, UnitCost = 99999 });
        var cancelled = DynamicReportFixture.Reception(clinic, creator, DynamicReportFixture.NewPatient("d"), new DateTime(2024, 7, 1),
            new DoneService { CenterServiceDetail = service, Count = 1, UnitCost = 88888 });
        // Cancelled status keeps its 88888 out despite its 1403 date.
        cancelled.StatusId = ReceptionStatus.Cancel;
        setting.Clinic = clinic;
        // The cash reception is saved through the Cost that points at it; the 700 is the clinic's
        // only cost.
        await fx.SaveAllAsync(new Cost { Clinic = clinic, Reception = cash, Price = 700 }, laboratory, insured, before, cancelled, setting);
        return clinic;
    }

    [Fact]
    public async Task The_yearly_income_statement_sums_the_years_lines_and_hides_what_the_setting_hides()
    {
        // Additional rows are matched by type name, so the setting stores the enum's name.
        var type = DynamicReportType.CenterIncome.ToString();
        // HideIncomes is set, cell 8 is disabled and cell 9 sits in the Income section; the
        // expected computed row shows only cells 1 to 7.
        var setting = new DynamicReportSetting
        {
            Title = "income", ReportTitle = "head", HideIncomes = true,
            Columns = [new() { Children = [
                DynamicReportFixture.Cell(1, CalculationType.Services), DynamicReportFixture.Cell(2, CalculationType.Laboratory),
                DynamicReportFixture.Cell(3, CalculationType.SecondLevelDocState), DynamicReportFixture.Cell(4, CalculationType.Discounts),
                DynamicReportFixture.Cell(5, CalculationType.TotalDocInput), DynamicReportFixture.Cell(6, CalculationType.Costs),
                DynamicReportFixture.Cell(7, CalculationType.NonCostInput), DynamicReportFixture.Cell(8, CalculationType.Radiology, disable: true),
                DynamicReportFixture.Cell(9, CalculationType.Costs, DynamicReportSection.Income)] }],
            Additional_Rows =
            [
                new() { Type = type, Section = DynamicReportSection.Matters, Cells = [new() { Id = 1, Title = "m", Value = "x" }] },
                new() { Type = type, Section = DynamicReportSection.Income, Cells = [new() { Id = 1, Title = "i", Value = "y" }] }
            ]
        };
        var clinic = await SaveIncomeYearAsync("dyn-income", setting);
        var (scope, service) = fx.At(clinic);
        using var _ = scope;

        var report = await service.CenterIncomeStatementAsync(1403, setting.Id);

        Assert.Equal(("income", "head"), (report.Title, report.Header));
        // Rows 0 and 1 hold the additional rows of the Matters and Income sections; with
        // HideIncomes the Income one comes back empty.
        Assert.Equal("x", report.Rows[0].Single().Value);
        Assert.Empty(report.Rows[1]);
        // 10000 + 3000 + 400 - (1000 - 400) = 12800; less the cost of 700 = 12100.
        Assert.Equal(["10,000", "3,000", "400", "600", "12,800", "700", "12,100"], report.Rows[2].Select(x => x.Value));
        // The subsidy breakdown and the detail statement give the same computed row for this
        // setting.
        Assert.Equal(report.Rows[2].Select(x => x.Value), (await service.SubsidyBreakdownReportAsync(1403, setting.Id)).Rows[2].Select(x => x.Value));
        Assert.Equal(report.Rows[2].Select(x => x.Value), (await service.CenterIncomeDetailStatementAsync(1403, setting.Id)).Rows[2].Select(x => x.Value));
        // An unknown setting id throws a plain Exception carrying the service's not-found message.
        Assert.Equal("تنظیمات گزارش پیدا نشد", (await Assert.ThrowsAsync<Exception>(() => service.CenterIncomeStatementAsync(1403, -1))).Message);

        // A layout written by the setting service is read by the report: its cells are its columns' children.
        CreateDynamicReportSettingDto.DynamicReportSettingDataChildType Written(CalculationType type, bool? disable = null) => new() { Text = type.ToString(), CalculationType = type, Disable = disable };
        // In a setting made through the setting service, the report's cells are the children of
        // its column.
        await scope.ServiceProvider.GetRequiredService<IDynamicReportSettingService>().CreateAsync(new CreateDynamicReportSettingDto
        {
            Title = "written", ReportTitle = "written head", ReportType = DynamicReportType.CenterIncome,
            Columns = [new() { Text = "h", Children = [Written(CalculationType.Services), Written(CalculationType.Costs), Written(CalculationType.Radiology, disable: true)] }]
        });
        // The new setting is looked up by clinic and title to get its id.
        var written = fx.Context(scope).DynamicReportSettings.Single(x => x.ClinicId == clinic.Id && x.Title == "written");
        var subsidy = await service.SubsidyBreakdownReportAsync(1403, written.Id);
        // Only Services and Costs show: the disabled Radiology cell is dropped.
        Assert.Equal(["10,000", "700"], subsidy.Rows[2].Select(x => x.Value));
        Assert.Equal("written head", subsidy.Header);
    }

    [Fact]
    public async Task The_doctor_salaries_report_sums_each_cash_reception_of_the_year()
    {
        var setting = new DynamicReportSetting
        {
            Columns = [new() { Children = [
                DynamicReportFixture.Cell(1, CalculationType.Services), DynamicReportFixture.Cell(2, CalculationType.Laboratory),
                DynamicReportFixture.Cell(3, CalculationType.Discounts), DynamicReportFixture.Cell(4, CalculationType.TotalDocInput)] }]
        };
        // The same year's data as the income test, at a clinic of its own.
        var clinic = await SaveIncomeYearAsync("dyn-salaries", setting);
        var (scope, service) = fx.At(clinic);
        using var _ = scope;

        // Worked: the total cell's 15,000 equals 13,000 + 3,000 - 1,000, the laboratory 3,000
        // counting in both of the first two cells; the insured reception's 2,000 stays out.
        var report = await service.DoctorSalariesReportAsync(1403, setting.Id);

        // Only the cash receptions count: 13000 of lines, 3000 of them laboratory, the discount 1000.
        Assert.Equal(["13,000", "3,000", "1,000", "15,000"], report.Rows[2].Select(x => x.Value));
    }

    [Fact]
    public async Task The_paramedic_salaries_report_sums_the_doctors_shares_of_the_years_lines()
    {
        var clinic = ReportsFixture.NewClinic("dyn-paramedic");
        // Saved first so its id can go into the share lines and the setting's doctor list.
        var doctor = await fx.SaveAsync(new Doctor { User = ReportScenario.NewUser("Dr", "P"), MedicalSystemCode = "1", Expertise = new Expertise { Title = "G" } });
        var service = new CenterServiceDetail { Clinic = clinic, ServiceDetail = new ServiceDetail { Title = "p" } };
        // Each line carries one share for the doctor; the package flag moves a line's share from
        // the Services cell to the Package cell.
        DoneService Line(long share, bool package = false) =>
            new() { CenterServiceDetail = service, IsPackage = package, DoneServiceUsers = [new DoneServiceUsers { DoctorId = doctor.Id, UserShareAmount = share }] };
        var setting = new DynamicReportSetting
        {
            Clinic = clinic, DoctorIds = [doctor.Id],
            Columns = [new() { Children = [
                DynamicReportFixture.Cell(1, CalculationType.Services), DynamicReportFixture.Cell(2, CalculationType.Package), DynamicReportFixture.Cell(3, CalculationType.DoctorTax)] }]
        };
        // 1 April 2024 is in 1403; the reception is the doctor's own, which the tax cell counts.
        var reception = DynamicReportFixture.Reception(clinic, ReportScenario.NewUser("C", "P"), DynamicReportFixture.NewPatient("p"), new DateTime(2024, 4, 1), Line(4000), Line(300, package: true));
        reception.DoctorId = doctor.Id;
        // A 2022 reception, in 1401, whose 50000 share must stay out.
        await fx.SaveAllAsync(setting, reception,
            DynamicReportFixture.Reception(clinic, ReportScenario.NewUser("D", "P"), DynamicReportFixture.NewPatient("q"), new DateTime(2022, 4, 1), Line(50000)));
        var (scope, reports) = fx.At(clinic);
        using var _ = scope;

        // Worked: 4000 of services plus 300 of package gives the 4300 of doctor tax.
        var report = await reports.ParamedicDoctorSalariesReportAsync(1403, setting.Id);

        // The doctor tax counts the lines of the setting's doctor's receptions.
        Assert.Equal(["4,000", "300", "4,300"], report.Rows[2].Select(x => x.Value));
    }

    [Fact]
    public async Task Patients_are_counted_once_a_day_and_split_by_dependency_yearly_and_monthly()
    {
        var clinic = ReportsFixture.NewClinic("dyn-count");
        var creator = ReportScenario.NewUser("C", "count");
        var (a, b) = (DynamicReportFixture.NewPatient("a"), DynamicReportFixture.NewPatient("b"));
        // A reception with no lines, whose totals are set directly.
        Reception At(Patient p, DateTime date, long cost, long discount)
        {
            var r = DynamicReportFixture.Reception(clinic, creator, p, date);
            (r.ServicesCost, r.CenterDiscount) = (cost, discount);
            return r;
        }
        // Cells 1 to 4 are total patients, absences, patients without a dependency and patients
        // with one.
        var setting = new DynamicReportSetting
        {
            Clinic = clinic, Columns = [new() { Children = [
                DynamicReportFixture.Cell(1, CalculationType.TotalPatientCount), DynamicReportFixture.Cell(2, CalculationType.TotalAbsencePatientCount),
                DynamicReportFixture.Cell(3, CalculationType.PatientCountWithoutDependency), DynamicReportFixture.Cell(4, CalculationType.PatientCountWithDependency)] }]
        };
        // Patient a comes twice on 5 April 2024 and again on 6 April; b comes once on 5 April,
        // fully discounted, and is recorded as a dependent at the clinic.
        await fx.SaveAllAsync(setting, new PatientServiceDependent { Clinic = clinic, Patient = b },
            At(a, new DateTime(2024, 4, 5, 9, 0, 0), 1000, 0), At(a, new DateTime(2024, 4, 5, 17, 0, 0), 1000, 0),
            At(a, new DateTime(2024, 4, 6), 1000, 0), At(b, new DateTime(2024, 4, 5), 500, 500));
        var (scope, service) = fx.At(clinic);
        using var _ = scope;

        // The yearly breakdown has no absence figure: that cell stays empty.
        Assert.Equal(["3", "", "3", "1"], (await service.ReceptionBreakdownReportAsync(1403, setting.Id)).Rows[2].Select(x => x.Value));
        // a's two visits on the 5th count once, so a gives 2 and b 1, totalling 3 with one
        // dependent; 5 and 6 April fall in month 1 of 1403.
        Assert.Equal(["3", "1", "3", "1"], (await service.DoctorMonthlyReportAsync(1403, 1, setting.Id)).Rows[2].Select(x => x.Value));
        // Month 3 of 1403 holds none of these dates, so its count is 0.
        Assert.Equal("0", (await service.DoctorMonthlyReportAsync(1403, 3, setting.Id)).Rows[2][0].Value);

        // A month and the year run to their own last days: 31 Ordibehesht and 30 Esfand of 1403 count in theirs.
        Reception Later(DateTime date) => new() { ClinicId = clinic.Id, CreatorId = creator.Id, PatientId = a.Id, ReceptionDate = date };
        // These receptions are built from ids, since the clinic, creator and patient were saved
        // already.
        await fx.SaveAllAsync(Later(new DateTime(2024, 5, 20)), Later(new DateTime(2025, 3, 20)));
        // Month 2's count holds only the 20 May visit.
        Assert.Equal("1", (await service.DoctorMonthlyReportAsync(1403, 2, setting.Id)).Rows[2][0].Value);
        // The year now counts 3 + 2 = 5.
        Assert.Equal("5", (await service.ReceptionBreakdownReportAsync(1403, setting.Id)).Rows[2][0].Value);
    }

    [Fact]
    public async Task The_centre_income_table_gives_a_row_per_service_with_the_settings_sums_and_a_total()
    {
        var clinic = ReportsFixture.NewClinic("dyn-table");
        var detail = new ServiceDetail { Title = "dyn-table-service" };
        var service = new CenterServiceDetail { Clinic = clinic, ServiceDetail = detail };
        // The layout gives the head column its width of 40; the setting decides the service and
        // the child columns.
        var layout = new DynamicReport
        {
            Clinic = clinic, Title = "layout", ReportType = DynamicReportType.CenterIncome,
            Columns = [new() { ColumnType = DynamicReportHeadColumnType.DoneServiceTitle, Width = 40, Children = [
                new() { ColumnType = DynamicReportChildColumnType.PatientShare }, new() { ColumnType = DynamicReportChildColumnType.Discount }] }]
        };
        // Worked: patient shares 3000 + 2000 = 5000, discounts 100 (centre) + 50 = 150, summing to
        // 5150.
        await fx.SaveAllAsync(layout, DynamicReportFixture.Reception(clinic, ReportScenario.NewUser("C", "T"), DynamicReportFixture.NewPatient("t"), new DateTime(2024, 6, 1),
            new DoneService { CenterServiceDetail = service, PatientShare = 3000, CenterDiscount = 100 },
            new DoneService { CenterServiceDetail = service, PatientShare = 2000, Discount = 50 }));
        // The setting names the service detail in its head column's Values; the children's Values
        // are empty.
        var setting = await fx.SaveAsync(new DynamicReportSetting
        {
            ClinicId = clinic.Id, ReportType = DynamicReportType.CenterIncome, ReportTitle = "table",
            Columns = [new() { ColumnType = DynamicReportHeadColumnType.DoneServiceTitle, Values = [detail.Id], Children = [
                new() { ColumnType = DynamicReportChildColumnType.PatientShare, Values = [] }, new() { ColumnType = DynamicReportChildColumnType.Discount, Values = [] }] }]
        });
        var (scope, reports) = fx.At(clinic);
        using var _ = scope;

        // This report takes the setting id first and the year second.
        var report = await reports.DynamicReportCenterIncomeAsync(setting.Id, 1403);

        Assert.Equal("table", report.Title);
        var head = report.Headers.Single();
        // The header's title comes from the service detail and its width from the layout.
        Assert.Equal(("dyn-table-service", 40), (head.Title, head.Width));
        // The second child, Discount, gets its title from the service.
        Assert.Equal("تخفیف", head.Children[1].Title);
        Assert.Equal(2, report.List.Count);
        // Values are converted to English digits before comparing.
        Assert.Equal(["dyn-table-service", "5,000", "150", "5,150"], report.List[0].Values.Select(v => v.ToEnglishNumbers()));
        // The total row repeats the sums under its own label.
        Assert.Equal(["جمع کل", "5,000", "150", "5,150"], report.List[1].Values.Select(v => v.ToEnglishNumbers()));
        // An unknown setting id gives an empty report with a null title, where the yearly reports
        // throw.
        Assert.Null((await reports.DynamicReportCenterIncomeAsync(-1, 1403)).Title);
    }
}
