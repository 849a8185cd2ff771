namespace VelraNo.Application.DTOs.Requests.ExternalDoctor;

public class CreateExternalDoctorDto
{
    public int CustomId { get; set; }
    public byte[]? Signature { get; set; }
    public int ExpertiseId { get; set; }
    public string? Address { get; set; }
}
