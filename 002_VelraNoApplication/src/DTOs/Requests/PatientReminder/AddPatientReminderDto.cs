namespace VelraNo.Application.DTOs.Requests.PatientReminder;

public class AddPatientReminderDto
{
}
