/*
 * Paged query for doctor test assignments, optionally filtered by lists of doctors and tests.
 */
using VelraNo.Services.Responses.PagedList;

namespace VelraNo.Application.DTOs.Requests.DoctorMedicalTests;

public class GetDoctorMedicalTestsParams : PagedParamData
{
    public int[] DoctorIds { get; set; }
    public int[] MedicalTestIds { get; set; }

}
