/*
 * Carries one follow-up note on a patient reminder; TrackingUserId may be null.
 */
namespace VelraNo.Application.DTOs.Responses.PatientReminderTracking;

public class GetPatientReminderTrackingResponse
{
    public int Id { get; set; }
    public int PatientReminderId { get; set; }
    public string Description { get; set; }
    public int? TrackingUserId { get; set; }
    public bool IsDelete { get; set; }
    public DateTime CreateDate { get; set; }
}
