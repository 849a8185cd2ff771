/*
 * Update request: the surplusage create fields and their validation, plus the Id of the record to
 * change.
 */
namespace VelraNo.Application.DTOs.Requests.DoctorDeductions;

public class UpdateDoctorSurplusageDto : CreateDoctorSurplusageDto
{
    public int Id { get; set; }
}
