namespace VelraNo.Application.DTOs.Responses.Report;

public class GetPatientReceptionReportResponseDto
{
    public byte[] Data { get; set; }
}
