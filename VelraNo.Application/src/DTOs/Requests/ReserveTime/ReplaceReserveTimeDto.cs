/*
 * Reuses every ReserveTimeDto field and adds the id of the reservation being replaced.
 */
namespace VelraNo.Application.DTOs.Requests.ReserveTime
{
    public class ReplaceReserveTimeDto : ReserveTimeDto
    {
        public int ReserveTimeId { get; set; }
    }
}
