/*
 * Carries a doctor id and one service detail type on top of the shared center fields, for adding a
 * doctor's center services automatically.
 */
using VelraNo.Services.Dto.Requests;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Application.DTOs.Requests.DoctorCenterService;

public class AddAutoDoctorCenterServiceDto : BaseCenterDto
{
    public int DoctorId { get; set; }
    public ServiceDetailType Type { get; set; }
}
