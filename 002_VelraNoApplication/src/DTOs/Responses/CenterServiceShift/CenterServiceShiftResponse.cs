namespace VelraNo.Application.DTOs.Responses.CenterServiceShift;

public class CenterServiceShiftResponse
{
}
