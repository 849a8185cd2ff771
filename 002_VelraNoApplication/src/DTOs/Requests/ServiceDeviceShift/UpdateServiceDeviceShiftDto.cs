using VelraNo.Application.DTOs.Requests.CenterDoctorShift;

namespace VelraNo.Application.DTOs.Requests.ServiceDeviceShift;

public class UpdateServiceDeviceShiftDto
{
    public int Id { get; set; }
    public IEnumerable<CenterDoctorShiftRangeDto> Ranges { get; set; }
}
