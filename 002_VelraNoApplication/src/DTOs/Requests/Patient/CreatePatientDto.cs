using VelraNo.Application.DTOs.Requests.User;

namespace VelraNo.Application.DTOs.Requests.Patient;

public class CreatePatientDto
{
    public global::VelraNo.Domain.Entities.Patient Patient { get; set; }
    public UserForCreateDto User { get; set; }
}
