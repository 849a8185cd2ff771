/*
 * A titled notification of a given type, valid from a beginning to an ending date, tied to an
 * optional office or clinic, and either public or addressed to chosen users through
 * CenterNotificationPerson rows.
 */
using VelraNo.Domain.Common;
using VelraNo.Shared;
using System.ComponentModel.DataAnnotations;
using VelraNo.Domain.Entities.RecentlyAdded;

namespace VelraNo.Domain.Entities
{
    public class CenterNotification : BaseEntity
    {
        public AppEnums.CenterNotificationType Type { get; set; }

        [MaxLength(100)]
        public string Title { get; set; }

        [MaxLength(700)]
        public string Text { get; set; }
        public DateTime BeginningDate { get; set; }
        public DateTime EndingDate { get; set; }
        public bool IsPublic { get; set; }

        public int? OfficeId { get; set; }
        public int? ClinicId { get; set; }
        public Office Office { get; set; }
        public Clinic Clinic { get; set; }

        public List<CenterNotificationPerson> CenterNotificationPersons { get; set; }

    }

    /// <summary>
    /// One row per addressed user, joining a user to a notification.
    /// </summary>
    public class CenterNotificationPerson : BaseEntity
    {
        public int UserId { get; set; }
        public int CenterNotificationId { get; set; }

        public User User { get; set; }
        public CenterNotification CenterNotification { get; set; }

    }
}
