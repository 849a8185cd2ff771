/*
 * Adds a text note to a reserve time; MaxLength rejects text longer than 500 characters with its
 * own error message.
 */
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Application.DTOs.Requests.ReserveTimeNote
{
    public class CreateReserveTimeNoteDto
    {
        public int ReserveTimeId { get; set; }

        [MaxLength(500,ErrorMessage = "متن نمی تواند بیشتر از 500 کاراکتر باشد")]
        public string Text { get; set; }
    }
}
