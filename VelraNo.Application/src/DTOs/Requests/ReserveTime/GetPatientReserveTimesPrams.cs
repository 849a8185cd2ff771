/*
 * Single-field parameter object whose non-nullable patient id defaults to zero when omitted.
 */
namespace VelraNo.Application.DTOs.Requests.ReserveTime
{
    public class GetPatientReserveTimesPrams
    {
        public int PatientId { get; set; }
    }
}
