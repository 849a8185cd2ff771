/*
 * Checks the shift summary that the report service builds for the logged-in user. UserScope puts a
 * user with clinic and user id claims into the scope's HTTP context, and the report reads that
 * user from there. The report sums that user's receptions, counts their new patients and services,
 * and derives the work span from start and end logs. The tests also check which receptions,
 * patients and logs the report must leave out: those of other users and those of other clinics.
 */
using System.Security.Claims;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using VelraNo.Application.DTOs.Requests.Report;
using VelraNo.Domain.Entities;
using VelraNo.Shared.AppEnums;
using VelraNo.Shared.Common;

namespace VelraNo.Tests.Reports;

/// <summary>
/// ReportService.SecretaryWorkTime's shift summary of the logged-in user: the receptions they registered, their
/// new patients, services done and the time between their start and end of work.
/// </summary>
[Collection("Reports")]
public class ReportServiceSecretaryWorkTimeTests(ReportsFixture fx)
{
    /// <summary>
    /// Opens a clinic scope and replaces the request's user with an identity that carries the
    /// clinic id and the user id as claims. The "Bearer" authentication type makes the identity
    /// count as authenticated.
    /// </summary>
    private IServiceScope UserScope(int clinicId, int userId)
    {
        var scope = fx.Scope(clinicId);
        scope.ServiceProvider.GetRequiredService<IHttpContextAccessor>().HttpContext.User = new ClaimsPrincipal(new ClaimsIdentity(
            [new Claim(CustomClaimTypes.ClinicId, clinicId.ToString()), new Claim(ClaimTypes.NameIdentifier, userId.ToString())], "Bearer"));
        return scope;
    }

    [Fact]
    public async Task The_work_time_report_sums_the_user_s_receptions_and_reads_the_work_span_from_the_start_and_end_logs()
    {
        var s = await ReportScenario.SaveAsync(fx, "Shift31");
        var start = DateTime.Today.AddHours(8);
        // Besides the scenario reception, the user also created a deleted one paid 400, and
        // another clerk's 9000 reception must stay out. The login and logout logs fall an hour
        // outside the start and end logs, so the span shows which pair is read.
        await fx.SaveAsync(
            new Reception { ClinicId = s.Clinic.Id, PatientId = s.Reception.PatientId, DoctorId = s.Doctor.Id, CreatorId = s.Creator.Id, Paid = 400, IsDelete = true },
            new Reception { ClinicId = s.Clinic.Id, PatientId = s.Reception.PatientId, DoctorId = s.Doctor.Id, Creator = ReportScenario.NewUser("Other", "Clerk"), Paid = 9000 },
            new CenterPatient { ClinicId = s.Clinic.Id, PatientId = s.Reception.PatientId, CreatorId = s.Creator.Id },
            new History { ClinicId = s.Clinic.Id, SecretaryId = s.Creator.Id, LogType = PrilalorLogType.Login, CreateDate = start.AddHours(-1) },
            new History { ClinicId = s.Clinic.Id, SecretaryId = s.Creator.Id, LogType = PrilalorLogType.StartTime, CreateDate = start },
            new History { ClinicId = s.Clinic.Id, SecretaryId = s.Creator.Id, LogType = PrilalorLogType.EndTime, CreateDate = start.AddHours(9).AddMinutes(5) },
            new History { ClinicId = s.Clinic.Id, SecretaryId = s.Creator.Id, LogType = PrilalorLogType.Logout, CreateDate = start.AddHours(10) });
        using var scope = UserScope(s.Clinic.Id, s.Creator.Id);

        var work = await ReportScenario.Reports(scope).GetSecretaryWorkTimeAsync(new GetSecretaryWorkTimeParams { From = DateTime.Today, UpTo = DateTime.Today });

        // Paid sums both of the user's receptions, the deleted one included (1000 + 400). The
        // other figures come only from the scenario reception. The one new patient is the
        // CenterPatient the user created.
        Assert.Equal((10000L, 1000L + 400, 100L, 50L, 3000L, 7000L, 1), (work.ServiceCost, work.TotalPaidAmount, work.CenterDiscountAmount, work.DoctorDiscountAmount, work.PatientAmount, work.InsuranceSharedAmount, work.NewPatientRegisteredCount));
        var doctor = Assert.Single(work.Receptions);
        // Both receptions fall under the scenario doctor, and one of them is counted as revoked.
        Assert.Equal((s.Doctor.Id, "Dr Amini", 2, 1), (doctor.DoctorId, doctor.DoctorFullName, doctor.ReceptionCount, doctor.RevokedReceptionCount));
        Assert.Equal(("Shift31 Visit", 1), (Assert.Single(work.Services).ServiceName, work.Services[0].Count));
        // StartTime 08:00 to EndTime 17:05 gives 09:05. Reading login 07:00 to logout 18:00
        // instead would give 11:00.
        Assert.Equal("09:05", work.WorkTime);
    }

    [Fact]
    public async Task The_work_time_is_zero_without_an_end_of_work_log()
    {
        var s = await ReportScenario.SaveAsync(fx, "Shift31Open");
        // Only a start log is saved.
        await fx.SaveAsync(new History { ClinicId = s.Clinic.Id, SecretaryId = s.Creator.Id, LogType = PrilalorLogType.StartTime, CreateDate = DateTime.Today.AddHours(8) });
        using var scope = UserScope(s.Clinic.Id, s.Creator.Id);

        var work = await ReportScenario.Reports(scope).GetSecretaryWorkTimeAsync(new GetSecretaryWorkTimeParams { From = DateTime.Today, UpTo = DateTime.Today });

        // Without an end log no span is formed, and the time reads 00:00.
        Assert.Equal("00:00", work.WorkTime);
    }

    [Fact]
    public async Task The_work_time_report_leaves_out_new_patients_and_logs_of_other_centers()
    {
        var s = await ReportScenario.SaveAsync(fx, "Shift31Center");
        var other = ReportsFixture.NewClinic("Shift31Other");
        // The new patient and both logs belong to another clinic, though the user is the same.
        await fx.SaveAsync(
            new CenterPatient { Clinic = other, PatientId = s.Reception.PatientId, CreatorId = s.Creator.Id },
            new History { Clinic = other, SecretaryId = s.Creator.Id, LogType = PrilalorLogType.StartTime, CreateDate = DateTime.Today.AddHours(8) },
            new History { Clinic = other, SecretaryId = s.Creator.Id, LogType = PrilalorLogType.EndTime, CreateDate = DateTime.Today.AddHours(10) });
        using var scope = UserScope(s.Clinic.Id, s.Creator.Id);

        var work = await ReportScenario.Reports(scope).GetSecretaryWorkTimeAsync(new GetSecretaryWorkTimeParams { From = DateTime.Today, UpTo = DateTime.Today });

        // None of them counts for the scoped clinic: there is no new patient, and the time is
        // 00:00 where the other clinic's logs would give 02:00.
        Assert.Equal((0, "00:00"), (work.NewPatientRegisteredCount, work.WorkTime));
    }
}
