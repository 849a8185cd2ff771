/*
 * Carries a doctor's salary as one entry per day; the list starts empty.
 */
using VelraNo.Application.DTOs.Responses.AssitantReserveTime;

namespace VelraNo.Application.DTOs.Responses.DoctorSalary;

public class GetDoctorSalaryResponse
{
    public List<DoctorSalaryResponsePerDay> Days { get; set; } = [];
}
