/*
 * Carries a doctor's reserve times as a list of days, with the special dates kept in a separate
 * list.
 */
using VelraNo.Application.DTOs.Responses.AssitantReserveTime;

namespace VelraNo.Application.DTOs.Responses.DoctorQueue;

public class GetDoctorReserveTimeResponse
{
    public int DoctorId { get; set; }
    public string DoctorFullName { get; set; }
    public List<DateTime> SpecialDates { get; set; }
    public List<DoctorReserveTimeDay> Days { get; set; }
}
