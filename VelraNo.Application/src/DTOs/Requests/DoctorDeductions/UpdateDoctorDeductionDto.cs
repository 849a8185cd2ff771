/*
 * Update request: the deduction create fields and their validation, plus the Id of the record to
 * change.
 */
namespace VelraNo.Application.DTOs.Requests.DoctorDeductions;

public class UpdateDoctorDeductionDto : CreateDoctorDeductionDto
{
    public int Id { get; set; }
}
