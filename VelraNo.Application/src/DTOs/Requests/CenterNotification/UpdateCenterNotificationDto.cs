/*
 * Request body for editing a center notification by Id, with the same fields and limits as the add
 * request. Required on the DateTime and bool fields never fails, because those types cannot be
 * null.
 */
using VelraNo.Shared.AppEnums;
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Application.DTOs.Requests.CenterNotification
{
    public class UpdateCenterNotificationDto
    {
        public int Id { get; set; }
        [Required]
        public CenterNotificationType Type { get; set; }
        [Required]
        [MaxLength(150)]
        public string Title { get; set; } = null!;
        [Required]
        [MaxLength(450)]
        public string Text { get; set; } = null!;
        [Required]
        public DateTime BeginningDate { get; set; }
        [Required]
        public DateTime EndingDate { get; set;}
        [Required]
        public bool IsPublic { get; set; }
    }
}
