namespace VelraNo.Application.DTOs.Requests.ReserveTime;

public class GetDoctorsForReserveTimeDto
{
}
