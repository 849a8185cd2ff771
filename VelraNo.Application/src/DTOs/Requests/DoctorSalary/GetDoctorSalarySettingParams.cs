/*
 * Picks one doctor's salary setting by year and month.
 */
namespace VelraNo.Application.DTOs.Requests.DoctorSalary;

public class GetDoctorSalarySettingParams
{
    public int DoctorId { get; set; }
    public int Year { get; set; }
    public int Month { get; set; }
}
