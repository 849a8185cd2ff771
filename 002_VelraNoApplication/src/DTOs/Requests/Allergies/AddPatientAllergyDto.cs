namespace VelraNo.Application.DTOs.Requests.Allergies;

public class AddPatientAllergyDto
{
}
