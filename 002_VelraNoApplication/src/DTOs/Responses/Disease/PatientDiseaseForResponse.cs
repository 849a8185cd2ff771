namespace VelraNo.Application.DTOs.Responses.Disease;

public class PatientDiseaseForResponse
{
}
