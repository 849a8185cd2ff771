namespace VelraNo.Application.DTOs.Requests.Patient;

public class PayToPatientDto
{
}
