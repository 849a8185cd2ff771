namespace VelraNo.Application.DTOs.Responses.ParaClinics;

public class ParaClinicsResponse
{
}
