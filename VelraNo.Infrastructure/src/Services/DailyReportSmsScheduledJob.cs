/*
 * Scheduled task that asks IScheduledTaskService to send the daily report SMS, and does nothing if
 * cancellation was already requested when it starts.
 */
using DNTCommon.Web.Core;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;

namespace VelraNo.Infrastructure.Services;

public class DailyReportSmsScheduledJob : IScheduledTask, IScopedDependency
{
    private readonly IScheduledTaskService _scheduledTaskService;

    public DailyReportSmsScheduledJob(IScheduledTaskService scheduledTaskService)
    {
        _scheduledTaskService = scheduledTaskService;
    }

    public async Task RunAsync(CancellationToken cancellationToken)
    {
        if (cancellationToken.IsCancellationRequested)
            return;

        // The time passed is five minutes before the current local time; a run at 08:00 passes
        // 07:55.
        await _scheduledTaskService.SendDailyReportSmsAsync(DateTime.Now.AddMinutes(-5));
    }
}
