/*
 * Integration tests that drive the report service against the shared reports fixture. Each test
 * saves a scenario under its own clinic through ReportScenario, opens a request scope that carries
 * that clinic's claim, calls one or more report methods and asserts the sums, counts and exported
 * cells. The asserted names, such as "Payments Bank" or "Departments Ward", are built from the
 * name given to the scenario. Most ranges run from today to today. The monthly work reports also
 * need a user id, which UserScope adds on top of the fixture's clinic-only scope.
 */
using System.Globalization;
using System.Security.Claims;
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using VelraNo.Application.DTOs.Requests.AsssistantSalary;
using VelraNo.Application.DTOs.Requests.DoctorSalary;
using VelraNo.Application.DTOs.Requests.Report;
using VelraNo.Application.DTOs.Responses.Report;
using VelraNo.Application.Exceptions;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Enums;
using VelraNo.Persistence.DataContext;
using VelraNo.Shared.AppEnums;
using VelraNo.Shared.Common;

namespace VelraNo.Tests.Reports;

/// <summary>
/// The center's summaries: payments, departments, the comprehensive report, shifts, the system
/// summaries, the monthly work reports, the dashboard and the assistants' salary.
/// </summary>
[Collection("Reports")]
public class ReportServiceSummaryTests(ReportsFixture fx)
{
    /// <summary>
    /// Converts today into the Persian year and month, because the monthly work requests take those
    /// values rather than a Gregorian date.
    /// </summary>
    private static readonly PersianCalendar Persian = new();

    /// <summary>
    /// A scope whose request is made by the user at the clinic.
    /// </summary>
    private IServiceScope UserScope(int clinicId, int userId)
    {
        var scope = fx.Scope(clinicId);
        // The fixture's scope already holds a request with only the clinic claim. Its user is
        // replaced here with one that also carries the user id as NameIdentifier. Without that id
        // the doctor's monthly report comes back with a null List, as the anonymous scope in the
        // monthly test shows.
        scope.ServiceProvider.GetRequiredService<IHttpContextAccessor>().HttpContext.User = new ClaimsPrincipal(new ClaimsIdentity(
            [new Claim(CustomClaimTypes.ClinicId, clinicId.ToString()), new Claim(ClaimTypes.NameIdentifier, userId.ToString())], "Bearer"));
        return scope;
    }

    [Fact]
    public async Task The_patient_and_bank_reports_sum_the_payments_and_export_them()
    {
        var s = await ReportScenario.SaveAsync(fx, "Payments");
        using var scope = fx.Scope(s.Clinic.Id);
        var reports = ReportScenario.Reports(scope);
        var patientRequest = new GetPatientReceptionReportRequestParams { PatientId = s.Reception.PatientId, From = DateTime.Today, UpTo = DateTime.Today };
        // PayDate picks which date of the payments the range filters on. Page 1 of size 10 is
        // enough for the single row.
        var bankRequest = new GetBankReportParams { DateFilterType = ReceptionDateFilterType.PayDate, From = DateTime.Today, UpTo = DateTime.Today, PageNumber = 1, PageSize = 10 };

        var patients = await reports.GetPatientReceptionReportAsync(patientRequest);
        var patientCells = ReportScenario.Cells(await reports.GetPatientReceptionReportExportToExcelAsync(patientRequest));
        var banks = await reports.GetBankReportAsync(bankRequest);
        var bankCells = ReportScenario.Cells(await reports.GetBankReportExportToExcelAsync(bankRequest));

        // The single patient's row shows 1000 paid, 100 center discount, 50 doctor discount and
        // one reception. The export must contain the same name.
        var row = Assert.Single(patients.Data);
        Assert.Equal(("Reza Nazari", 1000L, 100L, 50L, 1), (row.PatientFullName, row.ReceptionPayments, row.CenterDiscount, row.DoctorDiscount, row.ReceptionCount));
        Assert.Contains("Reza Nazari", patientCells);
        Assert.Equal(("Payments Bank", 1000L), (Assert.Single(banks.Data.List).BankName, banks.Data.List[0].Amount));
        // The print list holds one entry as well.
        Assert.Single(banks.DataForPrint);
        Assert.Contains("Payments Bank", bankCells);
    }

    [Fact]
    public async Task The_departments_report_sums_each_department_s_discounts_shares_and_payments()
    {
        var s = await ReportScenario.SaveAsync(fx, "Departments");
        using var scope = fx.Scope(s.Clinic.Id);
        var reports = ReportScenario.Reports(scope);
        var request = new GetFinancialReportByDepartmentParams { From = DateTime.Today, UpTo = DateTime.Today };

        var report = await reports.GetFinancialReportByDepartmentsAsync(request);
        var cells = ReportScenario.Cells(await reports.GetFinancialReportByDepartmentsExportToExcelAsync(request));

        // The only department's sums: a discount of 150, which matches the 100 center discount
        // plus the 50 doctor discount of the payments scenario, 7000 insurance, 500 supplementary
        // insurance and 1000 received.
        var row = Assert.Single(report.List);
        Assert.Equal(("Departments Ward", 150L, 7000L, 500L, 1000L), (row.DepartmentName, row.Discount, row.InsuranceAmount, row.SupplementInsuranceAmount, row.Received));
        Assert.Contains("Departments Ward", cells);
    }

    [Fact]
    public async Task The_comprehensive_report_breaks_the_period_down_by_every_view()
    {
        var s = await ReportScenario.SaveAsync(fx, "Comprehensive");
        using var scope = fx.Scope(s.Clinic.Id);

        var report = await ReportScenario.Reports(scope).GetCenterComprehensiveReportAsync(new GetComprehensiveReportResponseParams { From = DateTime.Today, UpTo = DateTime.Today });

        // One reception with 3000 payable, of which 1000 is paid. Every other view of the same day
        // holds one row, except the assistants view, which stays empty because this scenario adds
        // no assistant share.
        Assert.Equal((1, 3000L, 1000L), (report.ReceptionReport.Count, report.ReceptionReport.Payable, report.ReceptionReport.Paid));
        Assert.Equal("Comprehensive Ward", Assert.Single(report.DepartmentReport.List).Name);
        Assert.Equal(1000, Assert.Single(report.BanksReport.List).Amount);
        Assert.Equal(2, Assert.Single(report.DoneServicesReport.List).Count);
        Assert.Equal("Comprehensive Group", Assert.Single(report.DoneServicesByGroupReport.List).Name);
        Assert.Equal(200, Assert.Single(report.SaleMaterialsReport.List).Cost);
        Assert.Equal(7000, Assert.Single(report.InsuranceReport.List).InsuranceShareAmount);
        Assert.Equal(500, Assert.Single(report.SupplementInsuranceReport.List).SupplementInsuranceShareAmount);
        Assert.Equal(10000, Assert.Single(report.DoctorsReport.List).ServiceCost);
        Assert.Single(report.SecretariesReport.List);
        Assert.Empty(report.AssistantsReport.List);
    }

    [Fact]
    public async Task The_shift_report_groups_the_day_s_receptions_by_work_shift()
    {
        var s = await ReportScenario.SaveAsync(fx, "Shift");
        // The shift covers the whole day from midnight to 23:59:59, so every reception of today
        // falls into it and the report has a single row.
        await fx.SaveAsync(new ShiftTime { ClinicId = s.Clinic.Id, Name = "Shift All Day", From = TimeSpan.Zero, UpTo = new TimeSpan(23, 59, 59) });
        using var scope = fx.Scope(s.Clinic.Id);

        var report = await ReportScenario.Reports(scope).GetReceptionShiftReportAsync(new GetReceptionShiftReportParams
        {
            OrderBy = OrderListType.DescendingDate, From = DateTime.Today, UpTo = DateTime.Today
        });

        // The receptions are not narrowed to the center (only the shifts are), so the row holds
        // every reception of today in the database.
        var row = Assert.Single(report.List);
        Assert.Equal("Shift All Day", row.ShiftName);
        // The check uses at-least comparisons, not equality, because receptions saved today by
        // other tests are summed into the same row.
        Assert.True(row.Paid >= 1000 && row.Payable >= 3000);
    }

    [Fact]
    public async Task The_system_summary_counts_the_center_s_receptions_services_patients_and_prescriptions()
    {
        // Setting EprscId and a male gender produces the counts asserted below: one electronic
        // prescription and one male patient.
        var s = await ReportScenario.SaveAsync(fx, "Summary", r => { r.EprscId = "E-1"; r.Patient.User.Gender = Gender.Male; });
        // Links the scenario's patient to the center, so the center has one patient to count.
        await fx.SaveAsync(new CenterPatient { ClinicId = s.Clinic.Id, PatientId = s.Reception.PatientId });
        using var scope = fx.Scope(s.Clinic.Id);
        var reports = ReportScenario.Reports(scope);

        var mine = await reports.GetSystemSummaryAsync(new GetSystemSummaryParams { DoctorId = s.Doctor.Id });
        // A doctor id 1000 past the scenario's doctor, used as a doctor with no receptions.
        var other = await reports.GetSystemSummaryAsync(new GetSystemSummaryParams { DoctorId = s.Doctor.Id + 1000 });

        Assert.Equal((1, 1, 1, 0, 1), (mine.TotalReceptions, mine.TotalDoneServices, mine.TotalPatients.Male, mine.TotalPatients.Female, mine.TotalElectronicPrescribe));
        // The patient counts ignore the doctor filter.
        Assert.Equal((0, 0, 1), (other.TotalReceptions, other.TotalDoneServices, other.TotalPatients.Male));
    }

    [Fact]
    public async Task The_system_summaries_count_the_receptions_per_month_and_per_day()
    {
        var s = await ReportScenario.SaveAsync(fx, "SystemSummary");
        using var scope = fx.Scope(s.Clinic.Id);
        var reports = ReportScenario.Reports(scope);
        // The same params type serves both the monthly and the daily summary.
        var request = new GetMonthlySystemSummaryParams { DoctorId = s.Doctor.Id, StartDate = DateTime.Today, EndDate = DateTime.Today };

        var monthly = await reports.GetMonthlySystemSummaryAsync(request);
        var daily = await reports.GetDailySystemSummaryAsync(request);

        // A today-to-today range lies within one month, so the monthly result holds one entry. Its
        // 10000 service cost and 200 material cost match the comprehensive report's doctor and
        // sale-material views.
        var month = Assert.Single(monthly).Value;
        Assert.Equal((1, 1, 10000L, 200L), (month.TotalReceptions, month.TotalDoneServices, month.TotalServicesCost, month.TotalUsedMaterialCost));
        // The daily result is keyed by date.
        Assert.Equal(1, daily[DateTime.Today].TotalReceptions);
        // A range that starts 31 days before today is refused with BadRequestException.
        await Assert.ThrowsAsync<BadRequestException>(() => reports.GetDailySystemSummaryAsync(new GetMonthlySystemSummaryParams { StartDate = DateTime.Today.AddDays(-31), EndDate = DateTime.Today }));
    }

    [Fact]
    public async Task The_monthly_work_reports_need_the_center_s_setting_and_list_the_days_worked()
    {
        // The assistant is built before the scenario so that it can be attached as a share holder
        // on the scenario's first done service.
        var assistant = ReportScenario.NewUser("Nika", "Assistant");
        var s = await ReportScenario.SaveAsync(fx, "Monthly", r =>
            r.DoneServices[0].DoneServiceUsers.Add(new DoneServiceUsers { Assistant = assistant, UserShareAmount = 900 }));
        var year = Persian.GetYear(DateTime.Today);
        var month = Persian.GetMonth(DateTime.Today);
        using var scope = UserScope(s.Clinic.Id, s.Doctor.UserId);
        var reports = ReportScenario.Reports(scope);
        var doctorRequest = new GetDoctorSalaryParams { Year = year, Month = month, DoctorId = s.Doctor.Id };
        var assistantRequest = new GetAssistantSalaryParams { Year = year, Month = month, AssistantId = assistant.Id };

        // Both reports are refused while the center has no CenterSetting. After a setting with
        // both flags on is saved, the same requests succeed.
        await Assert.ThrowsAsync<BadRequestException>(() => reports.GetDoctorMonthlyReportAsync(doctorRequest));
        await Assert.ThrowsAsync<BadRequestException>(() => reports.GetAssistantMonthlyReportAsync(assistantRequest));
        await fx.SaveAsync(new CenterSetting { ClinicId = s.Clinic.Id, PaymentToColleaguesCalculationsIsActive = true, AssistantPerformanceReportIsActive = true });
        var doctor = await reports.GetDoctorMonthlyReportAsync(doctorRequest);
        var assistantReport = await reports.GetAssistantMonthlyReportAsync(assistantRequest);
        // This scope carries only the clinic claim and no user id, so the doctor report comes back
        // with a null List.
        using var anonymous = fx.Scope(s.Clinic.Id);
        var nobody = await ReportScenario.Reports(anonymous).GetDoctorMonthlyReportAsync(doctorRequest);

        // The scenario's reception gives one day row with 2 visits. The assistant's row carries
        // the service's 10000 cost and the 900 share set above.
        Assert.Equal(("Dr Amini", 2), (doctor.DoctorFullName, Assert.Single(doctor.List).VisitCount));
        Assert.Equal(("Nika Assistant", 10000L, 900L), (assistantReport.AssistantFullName, Assert.Single(assistantReport.List).ServiceCost, assistantReport.List[0].AssistantShareAmount));
        Assert.Null(nobody.List);
    }

    [Fact]
    public async Task The_dashboard_counts_today_s_receptions_services_and_new_patients_of_the_center()
    {
        // The scenario's reception is marked visited. The extra reception saved next is not, which
        // gives 2 receptions: 1 visited and 1 not visited.
        var s = await ReportScenario.SaveAsync(fx, "Dashboard", r => r.IsVisited = true);
        await fx.SaveAsync(new Reception { ClinicId = s.Clinic.Id, PatientId = s.Reception.PatientId, CreatorId = s.Creator.Id });
        using (var setup = fx.Factory.Services.CreateScope())
        {
            var context = setup.ServiceProvider.GetRequiredService<ApplicationDbContext>();
            // Sets the patient's ClinicId in the database through a separate context.
            // ExecuteUpdateAsync writes it without loading the entity. The dashboard's single new
            // patient relies on this link to the center.
            await context.Patients.Where(x => x.Id == s.Reception.PatientId).ExecuteUpdateAsync(x => x.SetProperty(p => p.ClinicId, s.Clinic.Id));
        }
        using var scope = fx.Scope(s.Clinic.Id);

        // The call takes no dates and counts the center's figures for today.
        var stats = await ReportScenario.Reports(scope).GetDashboardAdminStatsAsync();

        Assert.Equal((2, 1, 1, 0), (stats.Receptions, stats.VisitedReceptions, stats.NotVisitedReceptions, stats.CancelledReceptions));
        Assert.Equal((1, 1, 4000L, 0L, 1), (stats.Services, stats.NotResultServices, stats.NotPaidSalary, stats.PaidSalary, stats.NewPatients));
    }

    [Fact]
    public async Task The_assistants_salary_summary_adds_the_fixed_salary_and_the_shared_services_of_the_month()
    {
        // An admission with one schedule day, the 5th of month 2 in 1390, worth one day of 8
        // hours. The doctor and the assistant saved below are both given this admission.
        var admission = new Admission { Schedules = [new Schedule { ScheduleYear = 1390, ScheduleMonth = 2, Day = 5, CurrentDayValue = 1, WorkHours = 8 }] };
        var s = await ReportScenario.SaveAsync(fx, "AssistantSalary", r =>
        {
            r.Doctor.Admission = admission;
            r.CreatedOnShamsi = new ShamsiDate { Y = 1390, M = 2, D = 5 };
            // Two priced lines on that day: 10000 provided by the center itself, and 20000 with
            // ThirdPartyCenter as the provider.
            r.ReceptionServices =
            [
                new ReceptionServiceLine
                {
                    CreatedOnShamsi = new ShamsiDate { Y = 1390, M = 2, D = 5 }, Doctor = r.Doctor, Service = r.DoneServices[0].CenterServiceDetail.ServiceDetail,
                    PriceSource = PriceSourceEnum.WithPrice, FinalPrice = 10000
                },
                new ReceptionServiceLine
                {
                    CreatedOnShamsi = new ShamsiDate { Y = 1390, M = 2, D = 5 }, Doctor = r.Doctor, Service = r.DoneServices[0].CenterServiceDetail.ServiceDetail,
                    PriceSource = PriceSourceEnum.WithPrice, FinalPrice = 20000, ServiceProvider = ServiceProviderEnum.ThirdPartyCenter
                }
            ];
            // Marks the service as one followed by an assistant.
            r.DoneServices[0].CenterServiceDetail.ServiceDetail.FollowRole = FollowRoleEnum.Assistant;
        });
        // An assistant with a fixed salary of 3000 and a 10 percent share, ruled as shared with
        // the doctor, on the same admission as the doctor.
        await fx.SaveAsync(new Assistant
        {
            ClinicId = s.Clinic.Id, FirstName = "Sam", LastName = "Helper", SalaryAmount = 3000, SalarySharePercentage = 10,
            AssistantRuleType = AssistantRuleTypeEnum.SharedWithDoctor, AdmissionId = admission.Id
        });
        using var scope = fx.Scope(s.Clinic.Id);
        var reports = ReportScenario.Reports(scope);
        var request = new GetAssistantSalarySummaryRequest { Y = 1390, M = 2 };

        var summary = await reports.GetAssistantSalarySummaryAsync(request);
        var cells = ReportScenario.Cells(await reports.GetAssistantSalarySummaryExportToExcelAsync(request));

        // The asserted 1000 and 2000 match 10 percent of the 10000 and 20000 lines. The 20000 line
        // has a third-party provider, so its 2000 lands in UnhandledInsuranceAmount. The total of
        // 1100 is the fixed 100 plus the 1000 share, leaving the 2000 out.
        Assert.Equal(1100m, summary.TotalSalary);
        var day = summary.List.Single(x => x.ServiceAmount != null);
        Assert.Equal((5, 1000m, 0m, 2000m), (day.D, day.InsuranceAmount.Value, day.UnhandledCashAmount.Value, day.UnhandledInsuranceAmount.Value));
        // The fixed part shows up as a row of its own, with 100.
        Assert.Equal(100m, summary.List.Single(x => x.FixSalaryAmount != null).FixSalaryAmount);
        Assert.Contains("Sam Helper", cells);
    }

    [Fact]
    public async Task The_reagent_report_refuses_a_year_before_1001()
    {
        using var scope = fx.Scope(1);

        // A year of 999 makes the reagent report throw ApplicationException.
        await Assert.ThrowsAsync<ApplicationException>(() => ReportScenario.Reports(scope).GetReagentReportAsync(new GetReagentReportParams { Year = 999 }));
    }

    [Fact]
    public async Task The_bank_report_with_an_empty_bank_list_keeps_every_bank_s_payments()
    {
        var s = await ReportScenario.SaveAsync(fx, "EmptyBankList");
        using var scope = fx.Scope(s.Clinic.Id);

        var banks = await ReportScenario.Reports(scope).GetBankReportAsync(new GetBankReportParams
        {
            BankIds = [], DateFilterType = ReceptionDateFilterType.PayDate, From = DateTime.Today, UpTo = DateTime.Today, PageNumber = 1, PageSize = 10
        });

        // An empty BankIds list applies no bank filter, so the one bank's payment of 1000 still
        // appears.
        Assert.Equal(("EmptyBankList Bank", 1000L), (Assert.Single(banks.Data.List).BankName, banks.Data.List[0].Amount));
    }

    [Fact]
    public async Task A_reception_without_a_department_is_left_out_of_the_department_reports()
    {
        // With the department cleared, the reception still counts in the comprehensive reception
        // view but appears in neither department list.
        var s = await ReportScenario.SaveAsync(fx, "NoDepartment", r => r.Department = null);
        using var scope = fx.Scope(s.Clinic.Id);
        var reports = ReportScenario.Reports(scope);

        var comprehensive = await reports.GetCenterComprehensiveReportAsync(new GetComprehensiveReportResponseParams { From = DateTime.Today, UpTo = DateTime.Today });
        var departments = await reports.GetFinancialReportByDepartmentsAsync(new GetFinancialReportByDepartmentParams { From = DateTime.Today, UpTo = DateTime.Today });

        Assert.Equal(1, comprehensive.ReceptionReport.Count);
        Assert.Empty(comprehensive.DepartmentReport.List);
        Assert.Empty(departments.List);
    }

    [Fact]
    public async Task The_monthly_work_reports_give_one_row_a_day_with_the_day_s_attendance()
    {
        var assistant = ReportScenario.NewUser("Tara", "Assistant");
        var s = await ReportScenario.SaveAsync(fx, "MonthlyDay", r =>
        {
            // Receptions at 9:00 and 11:00 and attendance from 8:00 to 13:00 all fall on today, so
            // each monthly report has one day row.
            r.ReceptionDate = DateTime.Today.AddHours(9);
            r.DoneServices[0].DoneServiceUsers.Add(new DoneServiceUsers { Assistant = assistant, UserShareAmount = 900 });
        });
        // The second reception adds one service with Count 1 and cost 5000, shared as 2000 to the
        // doctor and 100 to the assistant. The same save adds the doctor user's attendance and a
        // CenterSetting with both reports enabled.
        await fx.SaveAsync(
            new Reception
            {
                ClinicId = s.Clinic.Id, PatientId = s.Reception.PatientId, CreatorId = s.Creator.Id, ReceptionDate = DateTime.Today.AddHours(11),
                DoneServices =
                [
                    new DoneService
                    {
                        CenterServiceDetailId = s.Service.Id, Count = 1, ServiceCost = 5000,
                        DoneServiceUsers = [new DoneServiceUsers { DoctorId = s.Doctor.Id, UserShareAmount = 2000 }, new DoneServiceUsers { AssistantId = assistant.Id, UserShareAmount = 100 }]
                    }
                ]
            },
            new Attendance { ClinicId = s.Clinic.Id, UserId = s.Doctor.UserId, StartDateTime = DateTime.Today.AddHours(8), EndDateTime = DateTime.Today.AddHours(13), DoctorIds = [], AssistantIds = [] },
            new CenterSetting { ClinicId = s.Clinic.Id, PaymentToColleaguesCalculationsIsActive = true, AssistantPerformanceReportIsActive = true });
        var year = Persian.GetYear(DateTime.Today);
        var month = Persian.GetMonth(DateTime.Today);
        using var scope = UserScope(s.Clinic.Id, s.Doctor.UserId);
        var reports = ReportScenario.Reports(scope);

        var doctor = await reports.GetDoctorMonthlyReportAsync(new GetDoctorSalaryParams { Year = year, Month = month, DoctorId = s.Doctor.Id });
        var assistantReport = await reports.GetAssistantMonthlyReportAsync(new GetAssistantSalaryParams { Year = year, Month = month, AssistantId = assistant.Id });

        var day = Assert.Single(doctor.List);
        // VisitCount 3 is the 2 that the scenario alone gave in the earlier monthly test, plus
        // this service's Count of 1. InTime is set, and OutTime is the attendance end of 13:00.
        Assert.Equal((3, true, new TimeSpan(13, 0, 0)), (day.VisitCount, day.InTime.HasValue, day.OutTime));
        // The service cost is 15000 = 10000 + 5000, and the assistant's share is 1000 = 900 + 100.
        Assert.Equal((15000L, 1000L), (Assert.Single(assistantReport.List).ServiceCost, assistantReport.List[0].AssistantShareAmount));
    }

    [Fact]
    public async Task The_assistants_salary_summary_reads_the_salary_carried_from_last_month()
    {
        var clinic = ReportsFixture.NewClinic("LastMonthSalary");
        await fx.SaveAsync(new Assistant
        {
            Clinic = clinic, FirstName = "Lia", LastName = "Helper", Admission = new Admission(),
            AssistantSalaries = [new AssistantSalary { Y = 1390, M = 1, NextSalary = 700 }]
        });
        using var scope = fx.Scope(clinic.Id);

        var summary = await ReportScenario.Reports(scope).GetAssistantSalarySummaryAsync(new GetAssistantSalarySummaryRequest { Y = 1390, M = 2 });

        Assert.Equal(700, Assert.Single(summary.List).LastMonthSalary);
    }
}
