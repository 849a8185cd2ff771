/*
 * Lists the ids of the visit notes to delete. The list may be null.
 */
namespace VelraNo.Application.DTOs.Requests.VisitNote;

public class DeleteVisitNotesDto
{
    public List<int>? Ids { get; set; }
}
