/*
 * A note written on a reserved time, with its creation time and its creator's id and full name.
 */
namespace VelraNo.Application.DTOs.Responses.ReserveTimeNote;

public class GetReserveTimeNoteResponse
{
    public int Id { get; set; }
    public int ReserveTimeId { get; set; }
    public string Text { get; set; }
    public DateTime CreateDate { get; set; }
    public int CreatorId { get; set; }
    public string CreatorFullName { get; set; }
}
