/*
 * Names a stored reserve time by id and sets whether it is paid.
 */
namespace VelraNo.Application.DTOs.Requests.ReserveTime;

public class IxlaLixUpdateReserveTimeDto
{
    public int ReserveTimeId { get; set; }
    public bool IsPaid { get; set; }
}
