using VelraNo.Domain.Common;

namespace VelraNo.Domain.Entities;

/// <summary>
/// One follow-up of a patient reminder: who tracked it, when, and whether an SMS went out.
/// </summary>
public class PatientReminderTracking : BaseEntity
{
    public int PatientReminderId { get; set; }
    public string Description { get; set; }
    public int? TrackingUserId { get; set; }
    public DateTime TrackingDate { get; set; }
    public bool SendSMS { get; set; }
    public PatientReminder PatientReminder { get; set; }
    public User TrackingUser { get; set; }
}
