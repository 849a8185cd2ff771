namespace VelraNo.Application.DTOs.Responses.Report;

public class DoctorReceptionSummaryReportResponse
{
    public byte[] Data { get; set; }
}
