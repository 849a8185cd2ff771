/*
 * The login answer: user info, the token, the doctors available to pick and the IsTwoStep flag.
 */
namespace VelraNo.Application.DTOs.Responses.User;

public class LoginResponse
{
    public UserInfoForLoginResponse UserInfo { get; set; }
    public TokenDto Token { get; set; }
    public List<VelraNo.Application.DTOs.Responses.Doctor.DoctorDto> AvailableDoctors { get; set; }
    public bool IsTwoStep { get; set; }
}
