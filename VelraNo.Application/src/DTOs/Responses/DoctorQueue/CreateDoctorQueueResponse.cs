/*
 * Carries one slot of a doctor's queue: its date, time and length, and whether it can be reserved.
 * When the slot is taken, it also holds the patient or guest with contact data, file and reception
 * status.
 */
namespace VelraNo.Application.DTOs.Responses.DoctorQueue;

public class CreateDoctorQueueResponse
{
    public int DoctorId { get; set; }
    public int VisitTime { get; set; }
    public TimeSpan Time { get; set; }
    public int? CenterDoctorShiftRangeId { get; set; }
    /// <summary>
    /// QueueDate, PatientId and the shift ids may be null. DateTime and ReserveDate are not
    /// nullable, so unset ones read as DateTime.MinValue.
    /// </summary>
    public DateTime? QueueDate { get; set; }
    public bool EnableReserve { get; set; }
    public int? ClinicId { get; set; }
    public int? OfficeId { get; set; }
    public DateTime DateTime { get; set; }
    public DateTime ReserveDate { get; set; }
    public string ReservePatientFullName { get; set; }
    public int Id { get; set; }
    public int? PatientId { get; set; }
    public string PatientFullName { get; set; }
    public string PatientMobile { get; set; }
    public string PatientNationalCode { get; set; }
    public string ReceptionStatus { get; set; }
    public string GroupName { get; set; }
    public string PatientFile { get; set; }
    public string GuestFirstName { get; set; }
    public string GuestLastName { get; set; }
    public string GuestMobile { get; set; }
    public int? ShiftId { get; set; }
}
