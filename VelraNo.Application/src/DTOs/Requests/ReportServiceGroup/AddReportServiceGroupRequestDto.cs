/*
 * Creates a report service group from a title, an optional list of services and a nullable doctor.
 */
namespace VelraNo.Application.DTOs.Requests.ReportServiceGroup;

public class AddReportServiceGroupRequestDto
{
    public string Title { get; set; }
    public ICollection<ReportServiceGroupServiceDto>? Services { get; set; }
    public int? DoctorId { get; set; }
}
