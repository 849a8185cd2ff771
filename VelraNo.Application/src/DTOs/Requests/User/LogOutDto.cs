/*
 * Names the user, the user type and an optional clinic or office being logged out.
 */
namespace VelraNo.Application.DTOs.Requests.User;

public class LogOutDto
{
    public int UserId { get; set; }
    public int? ClinicId { get; set; }
    public int? OfficeId { get; set; }
    public AppUserType UserType { get; set; }
}
