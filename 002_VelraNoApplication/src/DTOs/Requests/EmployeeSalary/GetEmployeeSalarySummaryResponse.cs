namespace VelraNo.Application.DTOs.Requests.EmployeeSalary;

public class GetEmployeeSalarySummaryResponse
{
    public string List { get; set; }

    public class Detail
    {
        public int EmployeeId { get; set; }
        public string EmployeeFullName { get; set; }
        public string EmployeeTypes { get; set; }
    }
}
