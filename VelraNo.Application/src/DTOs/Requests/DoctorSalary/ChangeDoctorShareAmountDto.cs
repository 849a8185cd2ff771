/*
 * A new share amount for one doctor service, with a sign flag.
 */
namespace VelraNo.Application.DTOs.Requests.DoctorSalary;

public class ChangeDoctorShareAmountDto
{
    public int DoctorServiceId { get; set; }
    public long NewInomAmount { get; set; }
    public bool IsSign { get; set; }
}
