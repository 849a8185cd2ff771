/*
 * Identifies the patient and reception whose SamadCode is requested.
 */
namespace VelraNo.Application.DTOs.Requests.SalamatUi;

public class GetPatientSamadCodeDto
{
    public int PatientId { get; set; }
    public int ReceptionId { get; set; }
}
