using System.ComponentModel.DataAnnotations.Schema;
using VelraNo.Domain.Common;
using VelraNo.Domain.Entities.Departments;
using VelraNo.Domain.Entities.Physiotherapy;
using VelraNo.Shared.AppEnums;
using VelraNo.Application.Extensions;

namespace VelraNo.Domain.Entities;

/// <summary>
/// A booking slot; a guest can reserve with only the Guest fields, so PatientId and DoctorId may
/// both be null.
/// </summary>
public class DoctorReserveTime : BaseCenterEntity
{
    [MaxLength(50)]
    public string? GuestFirstName { get; set; }
    [MaxLength(50)]
    public string? GuestLastName { get; set; }
    /// <summary>
    /// National code is capped at 12 characters and the mobile number at 11.
    /// </summary>
    [MaxLength(12)]
    public string? GuestNationalCode { get; set; }
    [MaxLength(11)]
    public string? GuestMobile { get; set; }

    public int? PatientId { get; set; }
    public int? DoctorId { get; set; }
    public int? ServiceDetailId { get; set; }

    /// <summary>
    /// اگر رزرو در بستر پزشک نبود ولی نوع خدمت تخت بود،خدمت تخت مشخص می شود
    /// </summary>
    public int? ServiceDeviceId { get; set; }
    /// <summary>
    /// تعداد زمانس رزرو شده
    /// </summary>
    public int? AmountOfTime { get; set; }

    public DateTime Date { get; set; }
    /// <summary>
    /// Date holds the day and Time holds an optional time of day; with no time, the day has no set
    /// slot.
    /// </summary>
    public TimeSpan? Time { get; set; }
    public bool? SendSms { get; set; }

    [MaxLength(1000)]
    public string? Comment { get; set; }
    /// <summary>
    /// A nullable flag, so unknown is kept apart from false.
    /// </summary>
    public bool? Reception { get; set; }
    public bool? Visited { get; set; }
    /// <summary>
    /// Reservations that share a GroupId were made together.
    /// </summary>
    public Guid? GroupId { get; set; }

    public bool? IsConfirmed { get; set; }

    /// <summary>
    /// برای دوره های درمانی کاربرد دارد
    /// </summary>
    public int? TreatmentPeriodId { get; set; }
    
    public int? ReminderSmsId { get; set; }
    
    public int? DepartmentId { get; set; }
    
    public int? AssistantId { get; set; }
    
    public Department? Department { get; set; }
    /// <summary>
    /// Not marked nullable, though AssistantId is optional.
    /// </summary>
    public User Assistant { get; set; }
    public virtual Doctor? Doctor { get; set; }
    public virtual Patient? Patient { get; set; }
    public virtual TreatmentPeriod? TreatmentPeriod { get; set; }
    public ServiceDetail? ServiceDetail { get; set; }
    public ServiceDevice? ServiceDevice { get; set; }
    /// <summary>
    /// At most one of these shift range keys is expected to match the kind of booking; each one is
    /// nullable.
    /// </summary>
    [ForeignKey(nameof(CenterDoctorShiftRange))]
    public int? CenterDoctorShiftRangeId { get; set; }
    [ForeignKey(nameof(CenterAssistantShiftRange))]
    public int? CenterAssistantShiftRangeId { get; set; }
    [ForeignKey(nameof(CenterServiceShiftRange))]
    public int? CenterServiceShiftRangeId { get; set; }
    [ForeignKey(nameof(ServiceDeviceShiftRange))]
    public int? ServiceDeviceShiftRangeId { get; set; }
    [ForeignKey(nameof(Creator))]
    public int? CreatorId { get; set; }
    public bool CreatedByIxlaLix { get; set; }
    public bool PaidByIxlaLix { get; set; }
    public User Creator { get; set; }
    /// <summary>
    /// The prepaid amount counts only when IsPrepaidAmountPaid is true; after
    /// PrepaidAmountExpireDate it may lapse.
    /// </summary>
    public long PrepaidAmount { get; set; }
    public DateTime? PrepaidAmountExpireDate { get; set; }
    public bool IsPrepaidAmountPaid { get; set; }
    public string? UniqueId { get; set; }
    public bool? IsSentRequestReceiveMessage { get; set; }
    public bool? IsConfirmSelfReferral { get; set; }
    public bool? IsRequestToPrintSelfReferral { get; set; }
    public DateTime? WhenImagingReserveDelayCancel { get; set; }
    /// <summary>
    /// The user who deleted the booking.
    /// </summary>
    public int? DeleterId { get; set; }
    public CenterDoctorShiftRange CenterDoctorShiftRange { get; set; }
    public CenterAssistantShiftRange CenterAssistantShiftRange { get; set; }
    public CenterServiceShiftRange CenterServiceShiftRange { get; set; }
    public ServiceDeviceShiftRange ServiceDeviceShiftRange { get; set; }

    /// <summary>
    /// Initialised empty so callers can add without a null check.
    /// </summary>
    public virtual ICollection<Reception> Receptions { get; set; } = [];
    public virtual ICollection<TreatmentPeriodTimeService> TreatmentPeriodTimeServices { get; set; }
    public virtual ICollection<ReserveTimeNote> Notes { get; set; } = [];
    /// <summary>
    /// A booking counts against a shift's capacity while active.
    /// </summary>
    public bool IsActive { get; set; } = true;


    /// <summary>
    /// The booking as a log line, in the form the single-booking logs use: patient (or guest)
    /// name, Jalali date and 24-hour time. Reads Patient.User, so include it to get the name.
    /// </summary>
    public string GetLogString()
    {
        var name = Patient != null ? $"{Patient.User?.FirstName} {Patient.User?.LastName}" : $"{GuestFirstName} {GuestLastName}";
        return $"{name}-{Date.ToJalaliDate()}:{Time.To24Time()}";
    }

    /// <summary>
    /// The user who booked the group (GroupId) and its name; cleared when the group is dissolved.
    /// </summary>
    public int? GroupCreatorUserId { get; set; }
    public string? GroupName { get; set; }
    public VelraNo.Domain.Enums.ReceptionType ReceptionType { get; set; }
    public int? InvoiceId { get; set; }
    public Invoice Invoice { get; set; }
}
