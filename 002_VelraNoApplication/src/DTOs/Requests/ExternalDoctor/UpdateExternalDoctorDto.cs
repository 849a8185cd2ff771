namespace VelraNo.Application.DTOs.Requests.ExternalDoctor;

public class UpdateExternalDoctorDto
{
    public int Id { get; set; }
    public byte[]? Signature { get; set; }
}
