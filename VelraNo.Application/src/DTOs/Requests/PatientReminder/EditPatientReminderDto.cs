/*
 * Picks a reminder by Id and carries its patient, optional due date and text.
 */
namespace VelraNo.Application.DTOs.Requests.PatientReminder;

public class EditPatientReminderDto
{
    public int Id { get; set; }
    public int PatientId { get; set; }
    public DateTime? DueDate { get; set; }
    public string Description { get; set; }
}
