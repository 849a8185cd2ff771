using VelraNo.Application.DTOs.Requests.CenterDoctorShift;

namespace VelraNo.Application.DTOs.Requests.CenterSecretaryShift;

public class UpdateSecretaryCenterShiftDto
{
    public int Id { get; set; }
    public IEnumerable<CenterDoctorShiftRangeDto> Ranges { get; set; }
}
