/*
 * Picks a tracking entry by Id and carries its reminder id, IsFinal flag and text.
 */
namespace VelraNo.Application.DTOs.Requests.PatientReminderTracking;

public class EditPatientReminderTrackingDto
{
    public int Id { get; set; }
    public int PatientReminderId { get; set; }
    public bool IsFinal { get; set; }
    public string Description { get; set; }
}
