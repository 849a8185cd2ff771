/*
 * Joins the patient part and the user part of a new patient.
 */
using VelraNo.Application.DTOs.Requests.User;

namespace VelraNo.Application.DTOs.Requests.Patient;

public class CreatePatientDto
{
    public PatientForCreateDto Patient { get; set; }
    public UserForCreateDto User { get; set; }
}
