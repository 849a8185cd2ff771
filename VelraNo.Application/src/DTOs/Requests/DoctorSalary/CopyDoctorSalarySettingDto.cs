/*
 * Copies a doctor's salary setting of one year and month into the target months.
 */
namespace VelraNo.Application.DTOs.Requests.DoctorSalary;

public class CopyDoctorSalarySettingDto
{
    public int DoctorId { get; set; }
    public int Year { get; set; }
    public int Month { get; set; }
    public List<int> TargetMonths { get; set; }
}
