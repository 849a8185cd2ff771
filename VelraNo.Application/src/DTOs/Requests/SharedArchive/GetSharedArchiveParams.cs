/*
 * Adds PatientDoctorId to the fields inherited from BaseCenterDto for shared archive queries.
 */
using VelraNo.Services.Dto.Requests;

namespace VelraNo.Application.DTOs.Requests.SharedArchive;

public class GetSharedArchiveParams : BaseCenterDto
{
    public int PatientDoctorId { get; set; }
}
