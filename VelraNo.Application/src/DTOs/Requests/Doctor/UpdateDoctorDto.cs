/*
 * The edited doctor details and the user account, sent together.
 */
namespace VelraNo.Application.DTOs.Requests.Doctor;

public class UpdateDoctorDto
{
    public DoctorForEditDto Doctor { get; set; }
    public VelraNo.Application.DTOs.Requests.User.UserForEditDto User { get; set; }
}
