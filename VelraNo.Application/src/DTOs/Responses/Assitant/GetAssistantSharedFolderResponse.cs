/*
 * Holds the id and name of a folder shared with an assistant.
 */
namespace VelraNo.Application.DTOs.Responses.Assitant;

public class GetAssistantSharedFolderResponse
{
    public int Id { get; set; }
    public string Name { get; set; }
}
