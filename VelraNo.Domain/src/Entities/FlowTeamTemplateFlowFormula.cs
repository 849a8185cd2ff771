/*
 * Joins a FlowTeamTemplate to a FlowFormula and adds a position and four flags to each link; both
 * foreign keys are non-nullable ints, so each row needs both ends.
 */
using VelraNo.Domain.Common;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace VelraNo.Domain.Entities
{
    public class FlowTeamTemplateFlowFormula : BaseCenterEntity
    {

        public int Order { get; set; }
        /// <summary>
        /// The four flags are separate booleans, and nothing in this class limits how many rows of
        /// one template set IsCurrent, IsNext, IsLast or IsDefault.
        /// </summary>
        public bool IsCurrent { get; set; }
        public bool IsNext { get; set; }
        public bool IsLast { get; set; }
        public bool IsDefault { get; set; }

        #region Relations

        public int FlowTeamTemplateId { get; set; }

        [ForeignKey(nameof(FlowTeamTemplateId))]
        public FlowTeamTemplate FlowTeamTemplate { get; set; }


        public int FlowFormulaId { get; set; }

        [ForeignKey(nameof(FlowFormulaId))]
        public FlowFormula FlowFormula { get; set; }


        #endregion


    }
}
