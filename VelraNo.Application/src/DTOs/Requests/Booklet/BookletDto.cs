/*
 * Booklet request body with an optional id, a required title of up to 200 characters and a comment
 * of up to 500.
 */
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Application.DTOs.Requests.Booklet
{
    public class BookletDto
    {
        public int? Id { get; set; }
        [MaxLength(200), Required]
        public string Title { get; set; }
        [MaxLength(500)]
        public string Comment { get; set; }
    }
}
