/*
 * Joins the patient and user parts for editing a patient.
 */
using VelraNo.Application.DTOs.Requests.User;

namespace VelraNo.Application.DTOs.Requests.Patient;

public class EditPatientDto
{
    public PatientForEditDto Patient { get; set; }
    public UserForEditDto User { get; set; }
}
