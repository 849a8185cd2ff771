/*
 * Creates an external doctor; name, gender and expertise id are non-nullable, while medical code,
 * mobile, custom id, signature and address may be null.
 */
namespace VelraNo.Application.DTOs.Requests.ExternalDoctor;

public class CreateExternalDoctorDto
{
    public string FirstName { get; set; }
    public string LastName { get; set; }
    public Gender Gender { get; set; }
    public string? MedicalCode { get; set; }
    public string? Mobile { get; set; }
    public int? CustomId { get; set; }
    public string? Signature { get; set; }
    public int ExpertiseId { get; set; }
    public ExternalDoctorAddress? Address { get; set; }
}
