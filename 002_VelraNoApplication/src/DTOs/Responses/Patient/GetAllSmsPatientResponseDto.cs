namespace VelraNo.Application.DTOs.Responses.Patient;

public class GetAllSmsPatientResponseDto
{
    public string FirstName { get; set; }
    public string? LastName { get; set; }
    public int SmsPhoneNumber { get; set; }
    public int PatientId { get; set; }
}
