using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.CustomId;

namespace VelraNo.Application.DTOs.Responses.Doctor;

/// <summary>
/// One doctor of the current center as the list query reads it, with the department link's
/// deleted flag and default room, before it is mapped to DoctorListResponse.
/// </summary>
public class DoctorDbSelect
{
    public global::VelraNo.Domain.Entities.Doctor Doctor { get; set; }
    public bool IsDelete { get; set; }
    public CustomDoctorId CustomDoctorId { get; set; }
    public int? DefaultRoomId { get; set; }
}
