namespace VelraNo.Application.DTOs.Responses.ReserveTimes;

public class GetPatientReserveTimesResponse
{
}
