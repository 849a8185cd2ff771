using VelraNo.Domain.Common;

namespace VelraNo.Domain.Entities;

/// <summary>
/// A dated reminder to follow up a patient; IsFinal closes it and each follow-up call is a
/// PatientReminderTracking row.
/// </summary>
public class PatientReminder : BaseCenterEntity
{
    public int PatientId { get; set; }
    /// <summary>
    /// Null for a reminder that is always shown rather than due on a date.
    /// </summary>
    public DateTime? DueDate { get; set; }
    [MaxLength(1000)]
    public string Description { get; set; }
    public bool IsFinal { get; set; }
    public int? UserId { get; set; }
    public Patient Patient { get; set; }
    public User User { get; set; }
    public ICollection<PatientReminderTracking> PatientReminderTrackings { get; set; }
}
