/*
 * Holds the doctor reception summary rows, starting from an empty list.
 */
namespace VelraNo.Application.DTOs.Responses.Report;

public class DoctorReceptionSummaryReportResponse
{
    public List<DoctorReceptionSummaryReportDetails> Data { get; set; } = new();
}
