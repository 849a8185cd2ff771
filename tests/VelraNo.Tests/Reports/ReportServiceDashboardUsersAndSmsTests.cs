using VelraNo.Application.DTOs.Requests.Report;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.Departments;
using VelraNo.Domain.Entities.RecentlyAdded;

namespace VelraNo.Tests.Reports;

/// <summary>
/// ReportService.DashboardUsersAndSms's admin dashboard: the center's SMS credit and its users (licensed, active,
/// with login access).
/// </summary>
[Collection("Reports")]
public class ReportServiceDashboardUsersAndSmsTests(ReportsFixture fx)
{
    [Fact]
    public async Task The_dashboard_reads_the_sms_credit_and_counts_the_center_s_users()
    {
        var clinic = ReportsFixture.NewClinic("Dashboard21");
        var department = new Department { Title = "Dashboard21 Ward", Clinic = clinic };
        var doctor = new Doctor { User = ReportScenario.NewUser("Dr", "Dash"), MedicalSystemCode = "21", Expertise = new Expertise { Title = "General" } };
        var signsIn = ReportScenario.NewUser("Ali", "In");
        var noLogin = ReportScenario.NewUser("Omid", "Out");
        await fx.SaveAsync(
            new DoctorDepartment { Doctor = doctor, Department = department },
            new SecretaryDepartment { Secretary = ReportScenario.NewUser("Mina", "Desk"), Department = department },
            new AssistantDepartment { Assistant = signsIn, Department = department, PersonnelNumber = "1" },
            new AssistantDetail { Assistant = signsIn, Clinic = clinic, WithoutLogin = false },
            new AssistantDepartment { Assistant = noLogin, Department = department, PersonnelNumber = "2" },
            new AssistantDetail { Assistant = noLogin, Clinic = clinic, WithoutLogin = true });
        fx.SmsServer.Fixed["/api/sms/GetReport"] = (200, """{"data":{"balance":1234}}""");
        using var scope = fx.Scope(clinic.Id);

        var stats = await ReportScenario.Reports(scope).GetDashboardAdminStatsAsync(new GetDashboardAdminSmsCreditRequestDto(), CancellationToken.None);

        // No licence is stored for the center, so it allows no users; the secretary never counts
        // as signing in, the assistant whose detail says so neither.
        Assert.Equal((1234, 0, 3, 2), (stats.SmsCredit, stats.User.LicenseUsers, stats.User.ActiveUsers, stats.User.UsersWithLoginAccess));
    }
}
