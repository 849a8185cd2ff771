/*
 * Carries a doctor salary summary query: year and month in two forms, a date range, one or many
 * doctor ids, a center and a page number.
 */
namespace VelraNo.Application.DTOs.Requests.DoctorSalary;

public class GetDoctorSalarySummaryRequest
{
    public int Year { get; set; }
    public int Month { get; set; }
    public int[] DoctorIds { get; set; }
    public DateTime StartDate { get; set; }
    public DateTime EndDate { get; set; }
    public int DoctorId { get; set; }
    public int Page { get; set; }
    public int CenterId { get; set; }
    public int ShamsiMonth { get; set; }
    public int ShamsiYear { get; set; }
}
