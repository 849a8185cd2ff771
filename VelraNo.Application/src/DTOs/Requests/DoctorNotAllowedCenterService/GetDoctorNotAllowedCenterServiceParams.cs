/*
 * Query for a doctor's not-allowed services, scoped by the shared center fields.
 */
using VelraNo.Services.Dto.Requests;

namespace VelraNo.Application.DTOs.Requests.DoctorNotAllowedCenterService;

public class GetDoctorNotAllowedCenterServiceParams : BaseCenterDto
{
    public int DoctorId { get; set; }
}
