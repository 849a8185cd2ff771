/*
 * Registers one year-month's work times in a single request, with separate arrays for doctors,
 * assistants and secretaries.
 */
using VelraNo.Application.DTOs.Requests.Salary;

namespace VelraNo.Application.DTOs.Requests.DoctorSalary;

public class RegisterWorkTimeRequest
{
    public int Year { get; set; }
    public int Month { get; set; }
    public DoctorWorkTimeDto[] DoctorWorkTimes { get; set; }
    public AssistantWorkTimeDto[] AssistantWorkTimes { get; set; }
    public SecretaryWorkTimeDto[] SecretaryWorkTimes { get; set; }
}
