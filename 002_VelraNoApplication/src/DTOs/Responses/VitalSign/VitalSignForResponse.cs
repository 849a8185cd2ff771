namespace VelraNo.Application.DTOs.Responses.VitalSign;

public class VitalSignForResponse
{
}
