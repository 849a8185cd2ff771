namespace VelraNo.Application.DTOs.Responses.PatientReminderTracking;

public class GetPatientReminderTrackingResponse
{
}
