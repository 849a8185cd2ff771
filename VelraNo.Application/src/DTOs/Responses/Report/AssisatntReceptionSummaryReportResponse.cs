/*
 * Wraps the assistant reception summary rows as one report response.
 */
namespace VelraNo.Application.DTOs.Responses.Report;

public class AssisatntReceptionSummaryReportResponse
{
    public List<AssistantReceptionSummaryReportDetailsResponse> Data { get; set; }
}
