namespace VelraNo.Application.DTOs.Requests.DoctorSalary;

/// <summary>
/// Filter and page of the doctor's salary summary. Both dates are needed for any row to match;
/// PageSize has no request member, so the summary pages by 50 as the other lists do.
/// </summary>
public class GetDoctorSalarySummaryParameters
{
    public DateTime? StartDate { get; set; }
    public DateTime? EndDate { get; set; }
    public int DoctorId { get; set; }
    public int Page { get; set; }
    public int PageSize { get; set; } = 50;
}
