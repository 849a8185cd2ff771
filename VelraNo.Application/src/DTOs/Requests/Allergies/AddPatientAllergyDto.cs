/*
 * Records an allergy for a patient, with optional allergy group, sign and reception, and a
 * comment.
 */
namespace VelraNo.Application.DTOs.Requests.Allergies;

public class AddPatientAllergyDto
{
    public int PatientId { get; set; }
    public int? AllergiesGroupId { get; set; }
    public int? AllergiesSignId { get; set; }
    public int? ReceptionId { get; set; }
    public string Comment { get; set; }
}
