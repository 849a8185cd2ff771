/*
 * Lists one user a chat can be opened with; Picture may be null.
 */
namespace VelraNo.Application.DTOs.Responses.Message;

public class GetChatUsersResponse
{
    public int Id { get; set; }
    public string FullName { get; set; }
    public string? Picture { get; set; }
}
