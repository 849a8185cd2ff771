namespace VelraNo.Application.DTOs.Requests.PatientReminder;

public class EditPatientReminderDto
{
    public int Id { get; set; }
}
