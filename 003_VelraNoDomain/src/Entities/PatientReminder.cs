using VelraNo.Domain.Common;

namespace VelraNo.Domain.Entities;

/// <summary>
/// A dated reminder to follow up a patient; IsFinal closes it and each follow-up call is a
/// PatientReminderTracking row.
/// </summary>
public class PatientReminder : BaseCenterEntity
{
    public int PatientId { get; set; }
    public DateTime ReminderDate { get; set; }
    public string Description { get; set; }
    public bool IsFinal { get; set; }
    public int? UserId { get; set; }
    public Patient Patient { get; set; }
    public User User { get; set; }
    public ICollection<PatientReminderTracking> PatientReminderTrackings { get; set; }
}
