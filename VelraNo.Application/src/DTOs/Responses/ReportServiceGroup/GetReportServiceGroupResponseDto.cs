/*
 * Describes a report service group with an optional doctor and the service details it contains.
 */
namespace VelraNo.Application.DTOs.Responses.ReportServiceGroup;

public class GetReportServiceGroupResponseDto
{
    public int Id { get; set; }
    public string Title { get; set; }
    public int? DoctorId { get; set; }
    public List<GetReportServiceGroupServiceResponseDto> Services { get; set; }
}

/// <summary>
/// Being a record, two of these compare equal when all four property values match.
/// </summary>
public record GetReportServiceGroupServiceResponseDto
{
    public int Id { get; set; }
    public int ServiceDetailId { get; set; }
    public string ServiceDetailName { get; set; }
    public string ServiceDetailCustomName { get; set; }
}
