/*
 * Wraps a batch of doctor salary setting updates in one list.
 */
namespace VelraNo.Application.DTOs.Requests.DoctorSalary;

public class DoctorSalarySettingRequestDto
{
    public List<UpdateDoctorSalarySettingDto> Data { get; set; }
}
