/*
 * Paged query for patients' test records, optionally filtered by one doctor and several patients.
 */
using VelraNo.Services.Responses.PagedList;

namespace VelraNo.Application.DTOs.Requests.DoctorMedicalTestPatients;

public class GetDoctorMedicalTestPatientParams : PagedParamData
{
    public int? DoctorId { get; set; }
    public int[] PatientIds { get; set; }
}
