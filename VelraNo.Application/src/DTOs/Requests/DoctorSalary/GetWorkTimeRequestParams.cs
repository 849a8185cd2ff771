/*
 * Asks for a department's work times for one year and month.
 */
namespace VelraNo.Application.DTOs.Requests.DoctorSalary;

public class GetWorkTimeRequestParams
{
    public int Year { get; set; }
    public int Month { get; set; }
    public int DepartmentId { get; set; }
    public string OffSetDays { get; set; }
}
