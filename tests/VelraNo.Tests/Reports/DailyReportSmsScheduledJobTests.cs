/*
 * Unit-tests DailyReportSmsScheduledJob against a recording IScheduledTaskService that keeps each
 * date it is asked to report. With a live token, the job must request exactly one report, for a
 * moment five minutes before it ran. With a token already cancelled, it must request none.
 */
using VelraNo.Application.Contracts.Services;
using VelraNo.Infrastructure.Services;
using Xunit;

namespace VelraNo.Tests.Reports;

public class DailyReportSmsScheduledJobTests
{
    private sealed class RecordingScheduledTaskService : IScheduledTaskService
    {
        public List<DateTime> Dates { get; } = new();

        public Task SendDailyReportSmsAsync(DateTime date)
        {
            Dates.Add(date);
            return Task.CompletedTask;
        }
    }

    [Fact]
    public async Task RunAsync_SendsTheReportForFiveMinutesAgo()
    {
        var service = new RecordingScheduledTaskService();
        // The lower bound is taken before the run and the upper bound after it, so the requested
        // date must lie within that window.
        var before = DateTime.Now.AddMinutes(-5);

        await new DailyReportSmsScheduledJob(service).RunAsync(CancellationToken.None);

        var date = Assert.Single(service.Dates);
        Assert.InRange(date, before, DateTime.Now.AddMinutes(-5));
    }

    [Fact]
    public async Task RunAsync_WhenCancelled_SendsNothing()
    {
        var service = new RecordingScheduledTaskService();

        // Passing true creates a token that is already cancelled before RunAsync starts.
        await new DailyReportSmsScheduledJob(service).RunAsync(new CancellationToken(true));

        Assert.Empty(service.Dates);
    }
}
