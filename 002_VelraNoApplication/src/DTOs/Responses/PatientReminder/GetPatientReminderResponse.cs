namespace VelraNo.Application.DTOs.Responses.PatientReminder;

public class GetPatientReminderResponse
{
}
