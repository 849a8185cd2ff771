namespace VelraNo.Application.DTOs.Responses.Reception;

public class GetPatientReceptionResponse
{
}
