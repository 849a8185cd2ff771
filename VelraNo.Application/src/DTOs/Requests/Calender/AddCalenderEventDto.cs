/*
 * Request body for adding a calendar event. Besides the required title, description, start and
 * time, it carries display fields such as group, URL, class names and colors, plus an optional
 * receiver; MaxLength caps the string fields.
 */
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Application.DTOs.Requests.Calender
{
    public class AddCalenderEventDto
    {
        [Required]
        [MaxLength(200)]
        public string Title { get; set; }
        [MaxLength(100)]
        public string GroupId { get; set; }
        public bool AllDay { get; set; }
        /// <summary>
        /// Required cannot reject a missing value here, because a non-nullable DateTime is never
        /// null and an absent field binds to its default; the same holds for Time.
        /// </summary>
        [Required]
        public DateTime Start { get; set; } 
        public DateTime? End { get; set; }
        [MaxLength(400)]
        public string Url { get; set; }
        [MaxLength(500)]
        public string ClassNames { get; set; }
        [MaxLength(200)] 
        public string BackgroundColor { get; set; }
        [MaxLength(100)]
        public string BorderColor { get; set; }
        [MaxLength(100)]
        public string TextColor { get; set; }
        public int? ReceiverId { get; set; }
        [Required]
        [MaxLength(500)]
        public string Description { get; set; }
        [Required]
        public TimeSpan Time { get; set; }
    }
}
