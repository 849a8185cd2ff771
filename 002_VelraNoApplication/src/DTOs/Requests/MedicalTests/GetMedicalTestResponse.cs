namespace VelraNo.Application.DTOs.Requests.MedicalTests;

public class GetMedicalTestResponse
{
}
