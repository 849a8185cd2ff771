/*
 * Asks for an assistant's free times on one date.
 */
namespace VelraNo.Application.DTOs.Requests.AssistantReserveTime;

public class GetAssistantFreeTimesParams
{
    public int AssistantId { get; set; }
    public DateTime Date { get; set; }
}
