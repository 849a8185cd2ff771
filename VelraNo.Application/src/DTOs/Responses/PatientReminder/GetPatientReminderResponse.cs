/*
 * Carries one reminder for a patient with the patient's names, an optional due date, its
 * description and its final and deleted flags.
 */
namespace VelraNo.Application.DTOs.Responses.PatientReminder;

public class GetPatientReminderResponse
{
    public int Id { get; set; }
    public int PatientId { get; set; }
    public string PatientFirstName { get; set; }
    public string PatientLastName { get; set; }
    public DateTime? DueDate { get; set; }
    public string Description { get; set; }
    public bool IsFinal { get; set; }
    public bool IsDelete { get; set; }
    public DateTime CreateDate { get; set; }
}
