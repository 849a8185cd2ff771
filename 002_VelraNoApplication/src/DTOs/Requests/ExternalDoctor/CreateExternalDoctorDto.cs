namespace VelraNo.Application.DTOs.Requests.ExternalDoctor;

public class CreateExternalDoctorDto
{
    public int? CustomId { get; set; }
    public string? Signature { get; set; }
    public int ExpertiseId { get; set; }
    public ExternalDoctorAddress? Address { get; set; }
}
