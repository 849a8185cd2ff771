/*
 * Reminder filters by patient and by the nullable AlwaysShow, ShowDeleted and ShowFinals flags,
 * with dates split into From and UpTo plus separate times and a filter type. Because it implements
 * IDateTimeFilter, it can be passed wherever that interface is expected.
 */
using VelraNo.Application.Contracts;

namespace VelraNo.Application.DTOs.Requests.PatientReminder;

public class GetPatientRemindersParams : IDateTimeFilter
{
    public int? PatientId { get; set; }
    public string PatientNationalCode { get; set; }
    public string PatientMobile { get; set; }
    public int? PatientCustomId { get; set; }
    public bool? AlwaysShow { get; set; }
    public bool? ShowDeleted { get; set; }
    public bool? ShowFinals { get; set; }
    public DateTime? From { get; set; }
    public DateTime? UpTo { get; set; }
    public TimeSpan? FromTime { get; set; }
    public TimeSpan? UpToTime { get; set; }
    public DateTimeFilterType? DateTimeFilterType { get; set; }
}
