/*
 * Links a TeamService to a TaminServices entry and records the BaseCenter the link belongs to. All
 * three keys are non-nullable, so each row needs a center, a team service and a Tamin service.
 */
using VelraNo.Domain.Common;
using System.ComponentModel.DataAnnotations.Schema;

namespace VelraNo.Domain.Entities
{
    public class TeamServiceTaminServices : BaseCenterEntity
    {

        public int CenterId { get; set; }

        [ForeignKey(nameof(CenterId))]
        public BaseCenter Center { get; set; }

        public int TeamServiceId { get; set; }

        [ForeignKey(nameof(TeamServiceId))]
        public TeamService TeamService { get; set; }

        public int TaminServicesId { get; set; }

        [ForeignKey(nameof(TaminServicesId))]
        public TaminServices TaminServices { get; set; }

    }
}
