/*
 * Names the user type, the center as a string, and an optional clinic or office for entering a
 * center.
 */
namespace VelraNo.Application.DTOs.Requests.User;

public class LogInToCenterRequestDto
{
    public AppUserType UserType { get; set; }
    public int? ClinicId { get; set; }
    public int? OfficeId { get; set; }
    public string CenterId { get; set; }
}
