/*
 * Summarises one treatment period of a patient for a report: how many treatment times it has, how
 * many were delivered or overdue, and the log entries behind those counts.
 */
using VelraNo.Domain.Entities.Physiotherapy;

namespace VelraNo.Application.DTOs.Responses;

public class GetTreatmentReportResponse
{
    public int? TreatmentPeriodId { get; set; }
    public string? PatientName { get; set; }
    public DateTime CreateDate { get; set; }
    public int NumberOfTreatmentTimes { get; set; }
    public int NumberOfDeliveredTimes { get; set; }
    public int NumberOfOverdueTimes { get; set; }
    public string TreatmentPeriodTitle { get; set; }
    public IEnumerable<TreatmentReportLogResponse> Logs { get; set; }
}
