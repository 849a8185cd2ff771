/*
 * Carries a new comment, possibly null, for the done service with this Id.
 */
namespace VelraNo.Application.DTOs.Requests.DoneService;

public class UpdateDoneServiceCommentDto
{
    public int Id { get; set; }
    public string? Comment { get; set; }
}
