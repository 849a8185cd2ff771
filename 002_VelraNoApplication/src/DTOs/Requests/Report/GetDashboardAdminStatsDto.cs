namespace VelraNo.Application.DTOs.Requests.Report;

/// <summary>
/// Today's figures of the center for the admin's dashboard.
/// </summary>
public class GetDashboardAdminStatsDto
{
    public int Receptions { get; set; }
    public int VisitedReceptions { get; set; }
    public int NotVisitedReceptions { get; set; }
    public int CancelledReceptions { get; set; }
    public int Services { get; set; }
    public long NotPaidSalary { get; set; }
    public long PaidSalary { get; set; }
    public int NewPatients { get; set; }
    public int NotResultServices { get; set; }
}
