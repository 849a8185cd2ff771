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
    public int SmsCredit { get; set; }
    public GetDashboardAdminUserDto User { get; set; }
}

/// <summary>
/// The center's users on the admin's dashboard: how many the licence allows, how many are active
/// and how many may sign in.
/// </summary>
public class GetDashboardAdminUserDto
{
    public int LicenseUsers { get; set; }
    public int ActiveUsers { get; set; }
    public int UsersWithLoginAccess { get; set; }
}

/// <summary>
/// The request of the dashboard with the SMS credit; the center comes from the current user.
/// </summary>
public class GetDashboardAdminSmsCreditRequestDto
{
}
