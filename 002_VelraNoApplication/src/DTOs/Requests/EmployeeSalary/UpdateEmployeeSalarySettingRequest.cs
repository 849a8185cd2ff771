using VelraNo.Application.DTOs.Requests.Salary;

namespace VelraNo.Application.DTOs.Requests.EmployeeSalary;

public class UpdateEmployeeSalarySettingRequest
{
    public int EmployeeId { get; set; }
    public int Year { get; set; }
    public int Month { get; set; }
    public List<MonthlySalaryItemResponseDto> MonthlySalary { get; set; }
}
