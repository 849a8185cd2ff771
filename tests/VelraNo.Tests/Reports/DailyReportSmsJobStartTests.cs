/*
 * Checks that the daily report SMS job, resolved from the registered scheduled tasks, texts the
 * day's reception count to a center's configured receivers. The test saves a center setting with
 * summary SMS turned on and one receiver, together with a single reception, and then runs the job
 * in one DI scope. In a fresh scope it checks two things: that the fake SMS server got exactly one
 * simple-send call, and that one Sms row for the clinic holds the receiver, the Persian summary
 * text and success.
 */
using DNTCommon.Web.Core;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using VelraNo.Domain.Entities;
using VelraNo.Infrastructure.Services;
using VelraNo.Persistence.DataContext;

namespace VelraNo.Tests.Reports;

[Collection("Reports")]
public class DailyReportSmsJobStartTests(ReportsFixture fx)
{
    [Fact]
    public async Task The_started_job_texts_the_day_s_reception_count_to_the_center_s_receivers()
    {
        var clinic = ReportsFixture.NewClinic("Day Clinic");
        var user = new User { FirstName = "Sara", LastName = "Karimi", NationalCode = "0012345678", UniqueId = Guid.NewGuid() };
        await fx.SaveAsync(
            new CenterSetting { Clinic = clinic, DailyReport = new DailyReportSetting { SendSummaryReportSms = true, SummaryReportSmsReceivers = ["09120000001"] } },
            new Reception { Clinic = clinic, Patient = new Patient { User = user }, Creator = user, ReceptionDate = DateTime.Now.AddMinutes(-5) });

        using (var scope = fx.Scope())
            await scope.ServiceProvider.GetServices<IScheduledTask>().OfType<DailyReportSmsScheduledJob>().Single().RunAsync(CancellationToken.None);

        Assert.Single(fx.SmsServer.Calls, c => c.Path == "/api/sms/SendSimple");
        using (var scope = fx.Scope())
        {
            // Filtering by the new clinic's id keeps Sms rows saved by other tests in the shared
            // fixture out of SingleAsync.
            var sms = await scope.ServiceProvider.GetRequiredService<ApplicationDbContext>().Sms.SingleAsync(x => x.ClinicId == clinic.Id);
            Assert.Equal("09120000001", sms.Receiver);
            Assert.Equal("مدیریت محترم Day Clinic ,تعداد پذیرش های امروز 1 و دریافتی صندوق 0 ریال می باشد", sms.Text);
            Assert.True(sms.IsSuccess);
        }
    }
}
