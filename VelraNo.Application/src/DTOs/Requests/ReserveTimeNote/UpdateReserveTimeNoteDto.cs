/*
 * Inherits the reserve time id and the 500-character text limit, and adds the id of the note to
 * update.
 */
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Application.DTOs.Requests.ReserveTimeNote
{
    public class UpdateReserveTimeNoteDto : CreateReserveTimeNoteDto
    {
        public int Id { get; set; }
    }
}
