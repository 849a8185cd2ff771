/*
 * Sets the comment on the reserve time with the given id; MaxLength caps it at 1000 characters.
 */
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Application.DTOs.Requests.ReserveTime
{
    public class UpdateReserveTimeCommentDto
    {
        public int Id { get; set; }
        [MaxLength(1000)]
        public string Comment { get; set; }
    }
}
