/*
 * Asks for salary summaries of a year and month, for chosen employees and an optional user type.
 */
using VelraNo.Shared.AppEnums;

namespace VelraNo.Application.DTOs.Requests.EmployeeSalary;

public class GetEmployeeSalarySummaryRequest
{
    public int Year { get; set; }
    public int Month { get; set; }
    public int[] EmployeeIds { get; set; }
    public AppUserType? EmployeeType { get; set; }
}
