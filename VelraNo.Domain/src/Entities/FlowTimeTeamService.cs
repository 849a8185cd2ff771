/*
 * Link row between a FlowTime and a TeamService that spells out the many-to-many between them;
 * both keys are required ints, and FlowTimeReception rows point at this row in turn.
 */
using VelraNo.Domain.Common;
using System.ComponentModel.DataAnnotations.Schema;

namespace VelraNo.Domain.Entities
{
    public class FlowTimeTeamService : BaseCenterEntity
    {


        #region Relations

        public int FlowTimeId { get; set; }

        [ForeignKey(nameof(FlowTimeId))]
        public FlowTime FlowTime { get; set; }

        public int TeamServiceId { get; set; }

        [ForeignKey(nameof(TeamServiceId))]
        public TeamService TeamService { get; set; }
        #endregion
    }
}
