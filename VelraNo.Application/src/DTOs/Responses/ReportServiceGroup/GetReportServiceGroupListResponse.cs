/*
 * Holds the id and title of one report service group in a list.
 */
namespace VelraNo.Application.DTOs.Responses.ReportServiceGroup;

public class GetReportServiceGroupListResponse
{
    public int Id { get; set; }
    public string Title { get; set; }
}
