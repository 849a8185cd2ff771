/*
 * Carries one doctor row: the id, an optional custom id, full name, expertise, deleted flag and
 * default room.
 */
namespace VelraNo.Application.DTOs.Responses.Doctor;

public class DoctorListResponse
{
    public int Id { get; set; }
    public int? CustomId { get; set; }
    public string FullName { get; set; }
    public int ExpertiseId { get; set; }
    public bool IsDelete { get; set; }
    public int? DefaultRoomId { get; set; }
}
