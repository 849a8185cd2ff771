namespace VelraNo.Application.DTOs.Requests.Reception;

/// <summary>
/// A reception's doctor, assistant and external doctor.
/// </summary>
public class UpdateReceptionUsersRequestDto
{
    public int ReceptionId { get; set; }
    public int? DoctorId { get; set; }
    public int? AssistantId { get; set; }
    public int? ExternalDoctorId { get; set; }
}
