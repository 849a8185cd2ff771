/*
 * Carries one date's free times as a list of times of day.
 */
namespace VelraNo.Application.DTOs.Responses;

public class GetFreeTimesResponse
{
    public DateOnly Date { get; set; }
    public List<TimeSpan> Times { get; set; }
}
