/*
 * Request marking one service detail as not allowed for a doctor under one insurance, within a
 * center.
 */
using VelraNo.Services.Dto.Requests;

namespace VelraNo.Application.DTOs.Requests.DoctorNotAllowedCenterService;

public class AddDoctorNotAllowedServiceDto : BaseCenterDto
{
    public int InsuranceId { get; set; }

    public int ServiceDetailId { get; set; }

    public int DoctorId { get; set; }
}
