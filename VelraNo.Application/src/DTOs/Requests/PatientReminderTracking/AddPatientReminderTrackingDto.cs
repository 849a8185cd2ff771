/*
 * A follow-up note on one reminder, with an IsFinal flag.
 */
namespace VelraNo.Application.DTOs.Requests.PatientReminderTracking;

public class AddPatientReminderTrackingDto
{
    public string Description { get; set; }
    public int PatientReminderId { get; set; }
    public bool IsFinal { get; set; }
}
