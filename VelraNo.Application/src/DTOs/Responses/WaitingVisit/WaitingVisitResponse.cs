/*
 * Carries one waiting-list entry: the patient and reception, the queue place and time, the room
 * and call-out details, and the reception group's name, colour and icon.
 */
namespace VelraNo.Application.DTOs.Responses.WaitingVisit;

public class WaitingVisitResponse
{
    public int Id { get; set; }
    /// <summary>
    /// DoctorId and AssistantId are both nullable, so an entry may name neither.
    /// </summary>
    public int? DoctorId { get; set; }
    public int? AssistantId { get; set; }
    public bool IsTemporary { get; set; }
    public int PatientId { get; set; }
    public string PatientName { get; set; }
    public int? QueueCode { get; set; }
    public DateTime? QueueDate { get; set; }
    /// <summary>
    /// QueueTime is a time of day kept apart from QueueDate, and either one may be null.
    /// </summary>
    public TimeSpan? QueueTime { get; set; }
    public int ReceptionId { get; set; }
    public string SalamatReferenceCode { get; set; }
    public bool VisitState { get; set; }
    public DateTime? VisitTime { get; set; }
    public string PatientNationalCode { get; set; }
    public int QueueNumber { get; set; }
    public int? RoomNumber { get; set; }
    public string CallServiceHost { get; set; }
    public string? QueueDisplayIp { get; set; }
    public string ReceptionGroupName { get; set; }
    public string ReceptionGroupColor { get; set; }
    public string ReceptionGroupIcon { get; set; }
    public string Color { get; set; }
}
