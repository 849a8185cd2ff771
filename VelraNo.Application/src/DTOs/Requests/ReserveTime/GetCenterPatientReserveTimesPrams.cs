/*
 * Request parameters pairing a patient id with the center fields inherited from BaseCenterDto.
 */
using VelraNo.Services.Dto.Requests;

namespace VelraNo.Application.DTOs.Requests.ReserveTime
{
    public class GetCenterPatientReserveTimesPrams: BaseCenterDto
    {
        public int PatientId { get; set; }
    }
}
