/*
 * Filters doctors by deletion flag, id or custom id.
 */
namespace VelraNo.Application.DTOs.Requests.Doctor;

public class GetDoctorsDto
{
    public bool? IsDelete { get; set; }
    public int? Id { get; set; }
    public int? CustomId { get; set; }
}
