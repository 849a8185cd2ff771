/*
 * Adds a request date to the center fields inherited from BaseCenterDto.
 */
using VelraNo.Services.Dto.Requests;


namespace VelraNo.Application.DTOs.Requests.ReserveTime;

public class DeleteAllReserveTimeDto : BaseCenterDto
{
    public DateTime RequestDate { get; set; }
}
