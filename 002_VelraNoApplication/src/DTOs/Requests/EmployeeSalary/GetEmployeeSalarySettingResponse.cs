using VelraNo.Application.DTOs.Requests.Salary;

namespace VelraNo.Application.DTOs.Requests.EmployeeSalary;

public class GetEmployeeSalarySettingResponse
{
    public List<MonthlySalaryItemResponseDto> MonthlySalary { get; set; }
}
