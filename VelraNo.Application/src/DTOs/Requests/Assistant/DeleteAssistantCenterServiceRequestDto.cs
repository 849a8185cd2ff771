/*
 * Ids of assistant center services to delete; the list may be null.
 */
namespace VelraNo.Application.DTOs.Requests.Assistant;

public class DeleteAssistantCenterServiceRequestDto
{
    public List<int>? Ids { get; set; }
}
