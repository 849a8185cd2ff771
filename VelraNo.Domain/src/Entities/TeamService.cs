/*
 * Defines a service a team offers, with a required title, a decimal Percent and a CanBeDelayed
 * flag. It links the service to an optional operating room, an off-call SMS and its team.
 */
using VelraNo.Domain.Common;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace VelraNo.Domain.Entities
{
    public class TeamService : BaseCenterEntity
    {
        [Required]
        [MaxLength(500)]
        public string Title { get; set; }

        public decimal Percent { get; set; }

        public bool CanBeDelayed { get; set; }

        #region Relations

        /// <summary>
        /// OperatingRoomId is nullable, so a service may have no room; OffCallSmsId and TeamId are
        /// plain ints, so every row needs an Sms and a Team.
        /// </summary>
        public int? OperatingRoomId { get; set; }

        [ForeignKey(nameof(OperatingRoomId))]
        public OperatingRoom OperatingRoom { get; set; }


        public int OffCallSmsId { get; set; }

        [ForeignKey(nameof(OffCallSmsId))]
        public Sms OffcallSms { get; set; }


        public int TeamId { get; set; }

        [ForeignKey(nameof(TeamId))]
        public Team Team { get; set; }


        public List<DoctorDoingServicesTeam> DoctorDoingServicesTeams { get; set; }

        /// <summary>
        /// The remaining collections reach the Tamin service links, objection variables, flow times
        /// and flow templates that refer to this service.
        /// </summary>
        public ICollection<TeamServiceTaminServices> TeamServiceTaminService { get; set; }

        public ICollection<ObjectionVariable> ObjectionVariables { get; set; }

        public ICollection<FlowTimeTeamService> FlowTimeTeamServices { get; set; }
        public List<FlowTeamTemplate> FlowTeamTemplates { get; set; }
        #endregion
    }
}
