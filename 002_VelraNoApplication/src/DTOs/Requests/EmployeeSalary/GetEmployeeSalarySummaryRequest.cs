namespace VelraNo.Application.DTOs.Requests.EmployeeSalary;

public class GetEmployeeSalarySummaryRequest
{
    public int Year { get; set; }
    public int Month { get; set; }
    public List<int> EmployeeIds { get; set; }
    public string EmployeeType { get; set; }
}
