namespace VelraNo.Application.DTOs.Requests.ReportServiceGroup;

/// <summary>
/// A service of a report service group.
/// </summary>
public class ReportServiceGroupServiceDto
{
    public int ServiceDetailId { get; set; }
}
