namespace VelraNo.Application.DTOs.Requests.CenterServiceShift;

public class UpdateCenterServiceShiftDto
{
}
