/*
 * Carries an optional DoctorId, which stays null when no doctor is given.
 */
namespace VelraNo.Application.DTOs.Responses.Automation;

public class GetAutomationTokenDto
{
    public int? DoctorId { get; set; }
}
