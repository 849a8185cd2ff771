using VelraNo.Application.DTOs.Requests.CenterDoctorShift;

namespace VelraNo.Application.DTOs.Requests.CenterSecretaryShift;

public class AddCenterSecretaryShiftDto
{
    public IEnumerable<CenterDoctorShiftRangeDto> Ranges { get; set; }
    public DateTime StartDate { get; set; }
    public DateTime EndDate { get; set; }
}
