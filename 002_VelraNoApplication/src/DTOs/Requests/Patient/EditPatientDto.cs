namespace VelraNo.Application.DTOs.Requests.Patient;

public class EditPatientDto
{
    public global::VelraNo.Domain.Entities.Patient Patient { get; set; }
    public string? User { get; set; }
}
