namespace VelraNo.Application.DTOs.Responses;

public class GetPosDeviceResponse
{
}
