/*
 * Adds optional doctor, patient and reception filters to the BaseCenterDto members.
 */
using VelraNo.Services.Dto.Requests;

namespace VelraNo.Application.DTOs.Requests.Dental;

public class GetDentalHistoryParameters : BaseCenterDto
{
    public int? DoctorId { get; set; }
    public int? PatientId { get; set; }
    public int? ReceptionId { get; set; }
}
