/*
 * Request body for adding a center notification: a type, a title up to 150 characters, text up to
 * 450, a start and end date and a public flag.
 */
using VelraNo.Shared.AppEnums;
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Application.DTOs.Requests.CenterNotification
{
    public class AddCenterNotificationRequestDto
    {

        [Required]
        public CenterNotificationType Type { get; set; }
        [Required]
        [MaxLength(150)]
        public string Title { get; set; } = null!;
        [Required]
        [MaxLength(450)]
        public string Text { get; set; } = null!;
        /// <summary>
        /// Required cannot fail on a DateTime or bool, since neither can be null.
        /// </summary>
        [Required]
        public DateTime BeginningDate { get; set; }
        [Required]
        public DateTime EndingDate { get; set; }
        [Required]
        public bool IsPublic { get; set; }
    }
}
