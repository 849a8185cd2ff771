/*
 * Carries the time slots a service needs and their block count.
 */
namespace VelraNo.Application.DTOs.Responses.ServiceDevice;

public class CalculateDurationForServiceResponse
{
    public TimeSpan[] RequiredTimes { get; set; }
    public int RequiredBlocks { get; set; }
}
