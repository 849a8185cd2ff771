/*
 * Request body for editing a calendar event by Id. Unlike the add request it carries no colors,
 * and it sets no length limits on GroupId, Url or ClassNames.
 */
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Application.DTOs.Requests.Calender
{
    public class EditCalenderEventDto
    {
        public int Id { get; set; }
        [Required]
        [MaxLength(200)]
        public string Title { get; set; }
        public string GroupId { get; set; }
        public bool AllDay { get; set; }
        [Required]
        public DateTime Start { get; set; }
        public DateTime? End { get; set; }
        public string Url { get; set; }
        public string ClassNames { get; set; }
        public int? ReceiverId { get; set; }
        [Required]
        [MaxLength(500)]
        public string Description { get; set; }
        [Required]
        public TimeSpan Time { get; set; }

    }
}
