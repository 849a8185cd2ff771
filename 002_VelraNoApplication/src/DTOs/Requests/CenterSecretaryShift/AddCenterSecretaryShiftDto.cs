namespace VelraNo.Application.DTOs.Requests.CenterSecretaryShift;

public class AddCenterSecretaryShiftDto
{
    public IEnumerable<CenterSecretaryShiftRangeDto> Ranges { get; set; }
    public DateTime StartDate { get; set; }
    public DateTime EndDate { get; set; }
}
