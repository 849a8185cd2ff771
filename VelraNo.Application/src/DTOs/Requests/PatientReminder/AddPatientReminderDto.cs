/*
 * A reminder note for a patient, with an optional due date.
 */
namespace VelraNo.Application.DTOs.Requests.PatientReminder;

public class AddPatientReminderDto
{
    public int PatientId { get; set; }
    public DateTime? DueDate { get; set; }
    public string Description { get; set; }
}
