namespace VelraNo.Application.DTOs.Requests.ServiceDeviceShift;

/// <summary>
/// The new ranges of a stored device shift; ranges are matched to the stored ones by day, start
/// and end time.
/// </summary>
public class UpdateServiceDeviceShiftDto
{
    public int Id { get; set; }
    public List<ServiceDeviceShiftRangeDto> Ranges { get; set; }
}
