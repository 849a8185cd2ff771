/*
 * Carries the doctor reserve time identifier of a reservation to delete.
 */
namespace VelraNo.Application.DTOs.Requests.ReserveTime.Shared;

public class ReserveTimesForDeleteDto
{
    public Guid DoctorReserveTimeId { get; set; }
}
