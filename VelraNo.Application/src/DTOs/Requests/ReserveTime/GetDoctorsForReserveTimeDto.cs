/*
 * Pairs a doctor's Id with a display FullName and nothing more.
 */
namespace VelraNo.Application.DTOs.Requests.ReserveTime;

public class GetDoctorsForReserveTimeDto
{
    public int Id { get; set; }
    public string FullName { get; set; }
}
