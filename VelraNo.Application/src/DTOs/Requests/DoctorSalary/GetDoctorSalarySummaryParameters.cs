namespace VelraNo.Application.DTOs.Requests.DoctorSalary;

/// <summary>
/// The filter and page of the doctor's salary summary; both dates are needed for rows to match.
/// </summary>
public class GetDoctorSalarySummaryParameters
{
    public DateTime? StartDate { get; set; }
    public DateTime? EndDate { get; set; }
    public int DoctorId { get; set; }
    public int Page { get; set; }
    /// <summary>
    /// The summary request carries no page size, so a page holds ten rows.
    /// </summary>
    public int PageSize { get; set; } = 10;
}
