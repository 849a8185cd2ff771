/*
 * Links a Reception to a FlowTimeTeamService. Both keys are non-nullable ints, and each ForeignKey
 * attribute names its navigation by nameof, so renaming a navigation keeps the attribute in step.
 */
using VelraNo.Domain.Common;
using System.ComponentModel.DataAnnotations.Schema;

namespace VelraNo.Domain.Entities
{
    public class FlowTimeReception : BaseCenterEntity
    {

        #region Relations

        public int ReceptionId { get; set; }

        [ForeignKey(nameof(ReceptionId))]
        public Reception Reception { get; set; }

        public int FlowTimeTeamServiceId { get; set; }

        [ForeignKey(nameof(FlowTimeTeamServiceId))]
        public FlowTimeTeamService FlowTimeTeamService { get; set; }

        #endregion
    }
}
