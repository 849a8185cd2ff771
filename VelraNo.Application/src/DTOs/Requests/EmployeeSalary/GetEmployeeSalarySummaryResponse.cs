/*
 * Lists one Detail per employee with name, user types, and the month's benefits, deductions and
 * monthly work as long amounts.
 */
using VelraNo.Shared.AppEnums;

namespace VelraNo.Application.DTOs.Requests.EmployeeSalary;

public class GetEmployeeSalarySummaryResponse
{
    public List<Detail> List { get; set; }

    public class Detail
    {
        public int EmployeeId { get; set; }
        public string EmployeeFullName { get; set; }
        public IEnumerable<AppUserType> EmployeeTypes { get; set; }
        public long Benefits { get; set; }
        public long Deductions { get; set; }
        public long MonthlyWork { get; set; }
    }
}
