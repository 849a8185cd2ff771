/*
 * Holds one assistant's id and full name for choosing an assistant when booking times.
 */
namespace VelraNo.Application.DTOs.Responses.AssitantReserveTime
{
    public class GetAssistantForReserveTimeResponse
    {
        public int Id { get; set; }
        public string FullName { get; set; }
    }
}
