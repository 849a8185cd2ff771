namespace VelraNo.Application.DTOs.Responses.ParaClinics;

public class TaminParaClinicsResponse
{
}
