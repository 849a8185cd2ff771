/*
 * Links a patient to a center, with an optional group for the patient.
 */
namespace VelraNo.Application.DTOs.Requests.CenterPatient;

public class AddCenterPatientDto : BaseCenterDto
{
    public int PatientId { get; set; }
    public int? GroupId { get; set; }
}
