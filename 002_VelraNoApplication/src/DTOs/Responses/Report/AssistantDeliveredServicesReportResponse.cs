namespace VelraNo.Application.DTOs.Responses.Report;

public class AssistantDeliveredServicesReportResponse
{
    public byte[] Data { get; set; }
}
