/*
 * Asks for one employee's salary setting in one year and month.
 */
namespace VelraNo.Application.DTOs.Requests.EmployeeSalary;

public class GetEmployeeSalarySettingRequest
{
    public int EmployeeId { get; set; }
    public int Year { get; set; }
    public int Month { get; set; }
}
