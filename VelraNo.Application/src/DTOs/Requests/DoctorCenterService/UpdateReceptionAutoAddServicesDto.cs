/*
 * Carries a doctor id and the ids of doctor center services, plus the BaseCenterDto members.
 */
using VelraNo.Services.Dto.Requests;

namespace VelraNo.Application.DTOs.Requests.DoctorCenterService;
public class UpdateReceptionAutoAddServicesDto : BaseCenterDto
{
    public int DoctorId { get; set; }
    public int[] DoctorCenterServices { get; set; }
}
