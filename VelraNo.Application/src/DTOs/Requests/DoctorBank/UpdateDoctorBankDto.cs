/*
 * Adds the account Id to the create fields and their Sheba checks.
 */
namespace VelraNo.Application.DTOs.Requests.DoctorBank;
public class UpdateDoctorBankDto : CreateDoctorBankDto
{
    public int Id { get; set; }
}
