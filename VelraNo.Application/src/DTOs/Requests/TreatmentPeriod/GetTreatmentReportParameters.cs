/*
 * Paged treatment report query. From, UpTo and PatientId are optional, while page number and size
 * default to 0.
 */
namespace VelraNo.Application.DTOs.Requests.TreatmentPeriod;

public class GetTreatmentReportParameters
{
    public DateTime? From { get; set; }
    public DateTime? UpTo { get; set; }
    public int? PatientId { get; set; }
    public int PageNumber { get; set; }
    public int PageSize { get; set; }
}
