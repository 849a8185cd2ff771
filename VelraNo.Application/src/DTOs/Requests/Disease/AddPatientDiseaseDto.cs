/*
 * Links a patient to a disease, with a description and an optional reception.
 */
namespace VelraNo.Application.DTOs.Requests.Disease;
public class AddPatientDiseaseDto
{
    public int PatientId { get; set; }
    public int DiseasesId { get; set; }
    public string Description { get; set; }
    public int? ReceptionId { get; set; }
}
