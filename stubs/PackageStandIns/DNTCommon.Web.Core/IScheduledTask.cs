// Stands in for the DNTCommon.Web.Core package (not served by NuGet here): the scheduled-task
// contract that VelraNo's jobs implement.
namespace DNTCommon.Web.Core;

/// <summary>
/// A job that a scheduler runs on its timetable.
/// </summary>
public interface IScheduledTask
{
    /// <summary>
    /// Runs the job once; the token is cancelled when the application is stopping.
    /// </summary>
    Task RunAsync(CancellationToken cancellationToken);
}
