/*
 * An optional, nullable doctor that narrows the system summary.
 */
namespace VelraNo.Application.DTOs.Requests.Report;

public class GetSystemSummaryParams
{
    public int? DoctorId { get; set; }
}
