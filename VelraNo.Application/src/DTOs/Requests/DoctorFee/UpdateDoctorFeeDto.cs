/*
 * Update request: the fee create fields and their validation, plus the Id of the fee record.
 */
namespace VelraNo.Application.DTOs.Requests.DoctorFee;

public class UpdateDoctorFeeDto: CreateDoctorFeeDto
{
    public int Id { get; set; }
}
