/*
 * Names a center-scoped time entry by a required Title of at most 500 characters and reaches its
 * team services through FlowTimeTeamService link rows.
 */
using VelraNo.Domain.Common;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace VelraNo.Domain.Entities
{
    public class FlowTime : BaseCenterEntity
    {
        [Required, MaxLength(500)]
        public string Title { get; set; }

        #region Relations
        public ICollection<FlowTimeTeamService> FlowTimeTeamServices { get; set; }

        #endregion

    }
}
