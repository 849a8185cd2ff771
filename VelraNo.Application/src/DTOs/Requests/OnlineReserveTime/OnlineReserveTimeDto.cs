/*
 * Declares no members, so it holds no data.
 */
namespace VelraNo.Application.DTOs.Requests.OnlineReserveTime;

public class OnlineReserveTimeDto
{
}
