using VelraNo.Application.DTOs.Requests.Salary;

namespace VelraNo.Application.DTOs.Requests.SecretarySalary;

public class GetSecretarySalarySettingResponse
{
    public List<MonthlySalaryItemResponseDto> MonthlySalary { get; set; }
}
