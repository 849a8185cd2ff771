/*
 * Filters assistants by deleted state; null leaves that filter unset.
 */
namespace VelraNo.Application.DTOs.Requests.Assistant;

public class GetAssistantDto
{
    public bool? IsDelete { get; set; }
}
