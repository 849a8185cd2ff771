/*
 * Carries one external doctor: name, gender, medical code, expertise, mobile, custom id, an
 * address object and the signature. ClinicId and OfficeId may be null, and Address is null unless
 * set.
 */
namespace VelraNo.Application.DTOs.Responses.ExternalDoctor;

/// <summary>
/// The ExternalDoctor's own columns, matched by name; the signature as Base64 text.
/// </summary>
public class GetExternalDoctorByIdResponse
{
    public int Id { get; set; }
    public DateTime CreateDate { get; set; }
    public bool IsDelete { get; set; }
    public int? ClinicId { get; set; }
    public int? OfficeId { get; set; }
    public string FirstName { get; set; }
    public Gender Gender { get; set; }
    public string LastName { get; set; }
    public string MedicalCode { get; set; }
    public int ExpertiseId { get; set; }
    public string Mobile { get; set; }
    public int CustomId { get; set; }
    public ExternalDoctorAddress Address { get; set; }
    public string Signature { get; set; }
}
