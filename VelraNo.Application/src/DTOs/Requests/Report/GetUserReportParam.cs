namespace VelraNo.Application.DTOs.Requests.Report;

/// <summary>
/// The users' report takes the current center only; no filter narrows it.
/// </summary>
public class GetUserReportParam
{
}
