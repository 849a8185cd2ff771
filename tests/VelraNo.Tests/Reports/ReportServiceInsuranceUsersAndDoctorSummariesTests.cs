/*
 * Checks the report service's doctors' summary, insurances' summary and users report against a
 * shared report fixture. Each reception test saves a scenario (clinic, patient, doctor, insurance
 * and one reception), adds receptions built by Another, and opens a scope bound to the scenario's
 * clinic. It then compares each report row with sums traced from the scenario reception's figures
 * plus those of the added receptions. The users test builds its own two clinics, roles and users
 * instead.
 */
using VelraNo.Application.DTOs.Requests.Report;
using VelraNo.Application.DTOs.Responses.Report;
using VelraNo.Application.Helpers;
using VelraNo.Domain.Entities;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Tests.Reports;

/// <summary>
/// ReportService.InsuranceUsersAndDoctorSummaries: the doctors' and the insurances' reception summaries and the center's users
/// with their roles.
/// </summary>
[Collection("Reports")]
public class ReportServiceInsuranceUsersAndDoctorSummariesTests(ReportsFixture fx)
{
    /// <summary>
    /// Builds an unsaved reception that shares the scenario's clinic, patient, creator, doctor and
    /// insurance, and lets the caller change it before it is returned. The caller saves it, so
    /// several can go into one SaveAsync call.
    /// </summary>
    private static Reception Another(ReportScenario s, Action<Reception> change)
    {
        var reception = new Reception { ClinicId = s.Clinic.Id, PatientId = s.Reception.PatientId, CreatorId = s.Creator.Id, DoctorId = s.Doctor.Id, InsuranceId = s.Insurance.Id };
        change(reception);
        return reception;
    }

    /// <summary>
    /// A second doctor whose user has the same "Dr Amini" name as the scenario doctor but another
    /// medical system code. The reports must then keep two rows apart by doctor and not merge them
    /// by name.
    /// </summary>
    private static Doctor NamesakeDoctor() =>
        new() { User = ReportScenario.NewUser("Dr", "Amini"), MedicalSystemCode = "124", Expertise = new Expertise { Title = "General" } };

    [Fact]
    public async Task The_doctors_summary_gives_one_row_per_doctor_with_its_sums_and_counts()
    {
        // Saved first, so the "no insurance" row (id 1) stands and the scenario's insurance is another.
        await fx.SaveAsync(new Insurance { Name = "Rep25 None", CenterCode = "I-Rep25None" });
        var s = await ReportScenario.SaveAsync(fx, "Rep25Doctors");
        var namesake = NamesakeDoctor();
        // The scenario reception and the 500 one give the scenario doctor 1500 over two
        // receptions, one of them under the "no insurance" id. The 70 one goes to the namesake.
        // The 9 one has no doctor at all and must land in no row.
        await fx.SaveAsync(
            Another(s, r => { r.Paid = 500; r.InsuranceId = AppConstants.NoInsuranceId; }),
            Another(s, r => { r.Paid = 70; r.DoctorId = null; r.Doctor = namesake; }),
            Another(s, r => { r.Paid = 9; r.DoctorId = null; }));
        using var scope = fx.Scope(s.Clinic.Id);

        var report = await ReportScenario.Reports(scope).GetDoctorReceptionSummaryReport(new GetDoctorReportParams { From = DateTime.Today, UpTo = DateTime.Today });

        // Both rows carry the same name, so ordering by payments (1500 before 70) is what tells
        // them apart.
        var rows = report.Data.Cast<GetDoctorReportListResponse>().OrderByDescending(x => x.ReceptionPayments).ToList();
        Assert.Equal(2, rows.Count);
        // Row 0 expects 1500 = 1000 + 500. The discounts 100 and 50 come only from the scenario
        // reception, since the added ones set none. One insured and one uninsured reception give a
        // count of 2 for the same single patient.
        Assert.Equal(("Dr Amini", 1500L, 100L, 50L, 1, 1, 2, 1),
            (rows[0].DoctorFullName, rows[0].ReceptionPayments, rows[0].CenterDiscount, rows[0].DoctorDiscount, rows[0].WithInsuranceCount, rows[0].WithoutInsuranceCount, rows[0].ReceptionCount, rows[0].TotalPatientCount));
        Assert.Equal(("Dr Amini", 70L, 1), (rows[1].DoctorFullName, rows[1].ReceptionPayments, rows[1].ReceptionCount));
    }

    [Fact]
    public async Task The_doctors_summary_applies_the_doctor_list_and_the_deleted_state()
    {
        var s = await ReportScenario.SaveAsync(fx, "Rep25DoctorFilters");
        var namesake = NamesakeDoctor();
        await fx.SaveAsync(
            Another(s, r => { r.Paid = 500; r.IsDelete = true; }),
            Another(s, r => { r.Paid = 70; r.DoctorId = null; r.Doctor = namesake; }));
        using var scope = fx.Scope(s.Clinic.Id);
        var reports = ReportScenario.Reports(scope);

        // The DoctorIds list picks out only the namesake, so its single row holds 70.
        var listed = await reports.GetDoctorReceptionSummaryReport(new GetDoctorReportParams { From = DateTime.Today, UpTo = DateTime.Today, DoctorIds = [namesake.Id] });
        // With DoctorId and IsDelete false, only the scenario's live reception counts (1000). With
        // IsDelete true, only the deleted 500 one does, so the two states never mix in a row.
        var live = await reports.GetDoctorReceptionSummaryReport(new GetDoctorReportParams { From = DateTime.Today, UpTo = DateTime.Today, DoctorId = s.Doctor.Id, IsDelete = false });
        var deleted = await reports.GetDoctorReceptionSummaryReport(new GetDoctorReportParams { From = DateTime.Today, UpTo = DateTime.Today, DoctorId = s.Doctor.Id, IsDelete = true });

        Assert.Equal(70L, Assert.IsType<GetDoctorReportListResponse>(Assert.Single(listed.Data)).ReceptionPayments);
        Assert.Equal(1000L, Assert.IsType<GetDoctorReportListResponse>(Assert.Single(live.Data)).ReceptionPayments);
        Assert.Equal(500L, Assert.IsType<GetDoctorReportListResponse>(Assert.Single(deleted.Data)).ReceptionPayments);
    }

    [Fact]
    public async Task The_insurances_summary_sums_the_receptions_per_insurance_and_names_none_empty()
    {
        var s = await ReportScenario.SaveAsync(fx, "Rep25Insurances");
        // The first added reception raises each insured sum by a small, distinct amount, so every
        // column can be told apart. The second has no insurance and must form its own row with an
        // empty name.
        await fx.SaveAsync(
            Another(s, r => { r.InsuranceShare = 1; r.PatientShare = 2; r.ServicesCost = 3; r.UsedMaterialCost = 4; }),
            Another(s, r => { r.InsuranceId = null; r.PatientShare = 600; r.ServicesCost = 600; }));
        using var scope = fx.Scope(s.Clinic.Id);

        var report = await ReportScenario.Reports(scope).GetInsuranceReceptionSummaryReport(
            new GetReceptionReportParams { OrderBy = OrderListType.DescendingDate, From = DateTime.Today, UpTo = DateTime.Today });

        // Ordering by name puts the empty-named row first.
        var rows = report.Totals.OrderBy(x => x.InsuranceName).ToList();
        // The insured row expects the scenario reception's figures plus the added one's: 7001 =
        // 7000 + 1, 3002 = 3000 + 2, 10003 = 10000 + 3 and 204 = 200 + 4. The uninsured row holds
        // only its own 600 and 600.
        Assert.Equal(
            new[] { new InsuranceReportsResponseDto("", 0, 600, 600, 0), new InsuranceReportsResponseDto("Rep25Insurances Insurance", 7001, 3002, 10003, 204) },
            rows);
    }

    [Fact]
    public async Task The_users_report_lists_the_users_with_a_role_in_the_center_and_that_role()
    {
        var clinic = ReportsFixture.NewClinic("Rep25Users");
        var other = ReportsFixture.NewClinic("Rep25UsersOther");
        // Fixed role ids make the expected RoleId values known before saving.
        var reception = new Role { Id = 250001, Name = "rep25-reception" };
        var nurse = new Role { Id = 250002, Name = "rep25-nurse" };
        var inside = ReportScenario.NewUser("Mina", "Rahimi");
        var outside = ReportScenario.NewUser("Omid", "Jafari");
        var both = ReportScenario.NewUser("Leila", "Sadeghi");
        // Mina holds a role only in this center and Omid only in the other. Leila holds a
        // different role in each, so the report must choose users, and their role, by the scoped
        // center.
        await fx.SaveAsync(
            new UserRole { User = inside, Role = reception, Clinic = clinic },
            new UserRole { User = outside, Role = reception, Clinic = other },
            new UserRole { User = both, Role = reception, Clinic = other },
            new UserRole { User = both, Role = nurse, Clinic = clinic });
        using var scope = fx.Scope(clinic.Id);

        var users = await ReportScenario.Reports(scope).GetUserReport(new GetUserReportParam());

        // Omid is absent. Leila appears once, with the nurse role she holds here and not the
        // reception role she holds in the other center.
        Assert.Equal(
            new[] { ("Leila Sadeghi", both.NationalCode, both.UserName, nurse.Id), ("Mina Rahimi", inside.NationalCode, inside.UserName, reception.Id) },
            users.OrderBy(x => x.Fullname).Select(x => (x.Fullname, x.NationCode, x.Username, x.RoleId)));
    }
}
