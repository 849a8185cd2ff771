/*
 * Copies the given doctor services to the listed doctors.
 */
namespace VelraNo.Application.DTOs.Requests.Doctor;

public class CopyDoctorServiceDto : BaseCenterDto
{
    public DoctorCenterServiceDto[] DoctorServicesDto { get; set; }
    public int[] DoctorIds { get; set; }
}
