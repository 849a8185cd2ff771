/*
 * A reserved time in the filtered list, adding the patient's id, name and mobile.
 */
namespace VelraNo.Application.DTOs.Responses.ReserveTimes;

public class GetFilterReserveTimesResponse : GetPatientReserveTimesResponse
{
    public int? PatientId { get; set; }
    public string PatientFullName { get; set; }
    public string PatientMobile { get; set; }
}
