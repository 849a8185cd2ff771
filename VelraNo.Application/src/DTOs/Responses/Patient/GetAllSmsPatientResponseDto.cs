/*
 * Carries one patient's SMS contact row.
 */
namespace VelraNo.Application.DTOs.Responses.Patient;

public class GetAllSmsPatientResponseDto
{
    public string FirstName { get; set; }
    public string? LastName { get; set; }
    public string SmsPhoneNumber { get; set; }
    public int PatientId { get; set; }
    public string FullName { get; set; }

    public GetAllSmsPatientResponseDto()
    {
    }

    /// <summary>
    /// Sets only the phone and full name; the other fields keep their defaults, PatientId 0 and the
    /// names null.
    /// </summary>
    public GetAllSmsPatientResponseDto(string smsPhone, string fullName)
    {
        SmsPhoneNumber = smsPhone;
        FullName = fullName;
    }
}
