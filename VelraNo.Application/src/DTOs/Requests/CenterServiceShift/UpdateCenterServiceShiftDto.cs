namespace VelraNo.Application.DTOs.Requests.CenterServiceShift;

/// <summary>
/// The new ranges of a stored service shift; ranges are matched to the stored ones by day, start
/// and end time.
/// </summary>
public class UpdateCenterServiceShiftDto
{
    public int Id { get; set; }
    public List<CenterServiceShiftRangeDto> Ranges { get; set; }
}
