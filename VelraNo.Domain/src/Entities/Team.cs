/*
 * Names a center-scoped team by a required Title of up to 500 characters and gathers its doctor
 * assignments, services and flow templates.
 */
using VelraNo.Shared.AppEnums;
using VelraNo.Domain.Common;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace VelraNo.Domain.Entities
{
    public class Team : BaseCenterEntity
    {
        [Required]
        [MaxLength(500)]
        public string Title { get; set; }

        /// <summary>
        /// DoctorDoingServicesTeams is a List while the other two are ICollection; all three stay
        /// null until loaded or assigned.
        /// </summary>
        public List<DoctorDoingServicesTeam> DoctorDoingServicesTeams { get; set; }
        public ICollection<TeamService> TeamServices { get; set; }

        public ICollection<FlowTeamTemplate> FlowTeamTemplates { get; set; }
 
    }
}
