/*
 * Adds to the add request's fields the Id of the report service group to change.
 */
namespace VelraNo.Application.DTOs.Requests.ReportServiceGroup;

public class UpdateReportServiceGroupRequestDto : AddReportServiceGroupRequestDto
{
    public int Id { get; set; }
}
