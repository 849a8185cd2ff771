/*
 * Wraps the assistant delivered-services rows as one report response.
 */
namespace VelraNo.Application.DTOs.Responses.Report;

public class AssistantDeliveredServicesReportResponse
{
    public List<AssistantDeliveredServicesReportDetails> Data { get; set; }
}
