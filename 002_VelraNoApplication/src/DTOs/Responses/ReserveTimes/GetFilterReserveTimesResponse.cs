namespace VelraNo.Application.DTOs.Responses.ReserveTimes;

public class GetFilterReserveTimesResponse
{
}
