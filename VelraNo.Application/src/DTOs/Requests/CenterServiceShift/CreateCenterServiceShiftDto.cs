namespace VelraNo.Application.DTOs.Requests.CenterServiceShift;

/// <summary>
/// A service shift over a period: its name, department and ranges.
/// </summary>
public class CreateCenterServiceShiftDto
{
    public string Name { get; set; }
    public int DepartmentId { get; set; }
    public DateTime StartDate { get; set; }
    public DateTime EndDate { get; set; }
    public List<CenterServiceShiftRangeDto> Ranges { get; set; }
}
