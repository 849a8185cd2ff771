namespace VelraNo.Application.DTOs.Responses.Patient;

public class PatientListResponse
{
}
