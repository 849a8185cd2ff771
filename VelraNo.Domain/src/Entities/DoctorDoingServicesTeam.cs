using VelraNo.Domain.Common;

namespace VelraNo.Domain.Entities;

/// <summary>
/// A doctor who performs a team's service.
/// </summary>
public class DoctorDoingServicesTeam : BaseCenterEntity
{
    public int DoctorId { get; set; }
    public Doctor Doctor { get; set; }
    public int TeamId { get; set; }
    public Team Team { get; set; }
    public int? TeamServiceId { get; set; }
    public TeamService TeamService { get; set; }
}
