/*
 * Describes one reserve-time slot of a center service: its time and shift range, the patient or
 * guest it is booked for, and flags for reservation, arrival, confirmation, visit, reception and
 * SMS.
 */
namespace VelraNo.Application.DTOs.Responses.CenterServiceReserveTime;

public class CenterServiceReserveTimeDetailResponse
{
    /// <summary>
    /// Id is nullable, so a slot can be listed with no id.
    /// </summary>
    public int? Id { get; set; }
    public TimeSpan Time { get; set; }
    public string? Comment { get; set; }
    public string? PatientName { get; set; }
    public string PatientMobile { get; set; }
    public int? PatientId { get; set; }
    public bool IsReserved { get; set; }
    public int ShiftRangeId { get; set; }
    /// <summary>
    /// GroupId is a nullable Guid; IsGroupReserveTime is a separate flag.
    /// </summary>
    public Guid? GroupId { get; set; }
    public DateTime? ReceiveTime { get; set; }
    public bool? IsSentRequestReceiveMessage { get; set; }
    public bool? IsConfirmSelfReferral { get; set; }
    public bool? IsRequestToPrintSelfReferral { get; set; }
    /// <summary>
    /// The guest fields hold a name, mobile and national code that are separate from the Patient
    /// fields.
    /// </summary>
    public string GuestFirstName { get; set; }
    public string GuestLastName { get; set; }
    public string GuestMobile { get; set; }
    public string GuestNationalCode { get; set; }
    public bool? IsImagingDelayed { get; set; }
    public bool IsArrived { get; set; }
    public bool? IsConfirmed { get; set; }
    public bool IsActive { get; set; }
    public string Description { get; set; }
    /// <summary>
    /// Duration is a string, while VisitTime is an int.
    /// </summary>
    public string Duration { get; set; }
    public TimeSpan StartTime { get; set; }
    public bool Available { get; set; }
    public int ServiceDetailId { get; set; }
    public int VisitTime { get; set; }
    /// <summary>
    /// Nullable, unlike ShiftRangeId above; both fields are kept.
    /// </summary>
    public int? CenterServiceShiftRangeId { get; set; }
    public string CreatorFullName { get; set; }
    public string PatientFullName { get; set; }
    public bool IsSmsSend { get; set; }
    public int? QueueId { get; set; }
    public DateTime? QueueDate { get; set; }
    public bool HaveReception { get; set; }
    public bool IsVisited { get; set; }
    public string PatientNationalCode { get; set; }
    public int? PatientCustomId { get; set; }
    public bool IsGroupReserveTime { get; set; }
}
