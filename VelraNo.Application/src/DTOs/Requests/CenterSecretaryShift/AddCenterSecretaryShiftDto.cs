/*
 * A new secretary shift for one department over a start-to-end period, given as day ranges.
 */
namespace VelraNo.Application.DTOs.Requests.CenterSecretaryShift;

public class AddCenterSecretaryShiftDto
{
    public int DepartmentId { get; set; }
    public IEnumerable<CenterSecretaryShiftRangeDto> Ranges { get; set; }
    public DateTime StartDate { get; set; }
    public DateTime EndDate { get; set; }
}
