/*
 * Checks the daily reception report, which groups the day's receptions by doctor and by the user
 * who created them, counting the receptions and summing what was paid. The test adds receptions
 * from two creators plus one dated yesterday, then compares the rows.
 */
using VelraNo.Application.DTOs.Requests.Report;
using VelraNo.Domain.Entities;

namespace VelraNo.Tests.Reports;

/// <summary>
/// ReportService.ReceptionDailyReport's daily reception report: receptions counted and payments summed per doctor
/// and the user who registered them.
/// </summary>
[Collection("Reports")]
public class ReportServiceReceptionDailyReportTests(ReportsFixture fx)
{
    [Fact]
    public async Task The_daily_reception_report_gives_one_row_per_doctor_and_creator()
    {
        var s = await ReportScenario.SaveAsync(fx, "Daily16");
        var other = ReportScenario.NewUser("Nima", "Rad");
        // The 500 reception joins the scenario's under the same creator. The 200 one forms a row
        // for another user. The 900 one is dated yesterday and must be left out.
        await fx.SaveAsync(
            new Reception { ClinicId = s.Clinic.Id, PatientId = s.Reception.PatientId, DoctorId = s.Doctor.Id, CreatorId = s.Creator.Id, Paid = 500 },
            new Reception { ClinicId = s.Clinic.Id, PatientId = s.Reception.PatientId, DoctorId = s.Doctor.Id, Creator = other, Paid = 200 },
            new Reception { ClinicId = s.Clinic.Id, PatientId = s.Reception.PatientId, DoctorId = s.Doctor.Id, CreatorId = s.Creator.Id, Paid = 900, ReceptionDate = DateTime.Today.AddDays(-1) });
        using var scope = fx.Scope(s.Clinic.Id);

        var report = await ReportScenario.Reports(scope).GetReceptionDailyReport(new GetReceptionReportParams { From = DateTime.Today, UpTo = DateTime.Today });

        var rows = report.List.OrderBy(x => x.CreatorFullName).Select(x => (x.DoctorId, x.DoctorFullName, x.CreatorId, x.CreatorFullName, x.Count, x.ReceivedAmount));
        // Sara Karimi's row expects 2 receptions and 1500 = 1000 + 500. Ordering by creator name
        // puts Nima Rad first.
        Assert.Equal([(s.Doctor.Id, "Dr Amini", other.Id, "Nima Rad", 1, 200L), (s.Doctor.Id, "Dr Amini", s.Creator.Id, "Sara Karimi", 2, 1500L)], rows);
    }
}
