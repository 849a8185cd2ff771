/*
 * A single scheduled job: sending the daily report SMS for a given date.
 */
namespace VelraNo.Application.Contracts.Services;

public interface IScheduledTaskService
{
    Task SendDailyReportSmsAsync(DateTime date);
}
