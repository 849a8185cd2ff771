/*
 * Names a center by clinic id or office id, both nullable.
 */
namespace VelraNo.Application.DTOs.Requests.License;

public class UpdateCenterNumberOfUsersDto
{
    public int? ClinicId { get; set; }
    public int? OfficeId { get; set; }
}
