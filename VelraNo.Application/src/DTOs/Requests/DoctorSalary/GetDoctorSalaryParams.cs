/*
 * Doctor salary query by year, month, a YearMonth value and two doctor ids.
 */
namespace VelraNo.Application.DTOs.Requests.DoctorSalary;

public class GetDoctorSalaryParams
{
    public int Year { get; set; }
    public int Month { get; set; }
    public int SearchDoctorsId { get; set; }
    public int YearMonth { get; set; }
    public int DoctorId { get; set; }
}
