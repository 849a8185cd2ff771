using VelraNo.Domain.Common;

namespace VelraNo.Domain.Entities;

/// <summary>
/// A room in which team services are performed.
/// </summary>
public class OperatingRoom : BaseCenterEntity
{
    [MaxLength(500)]
    public string Title { get; set; }
    public ICollection<TeamService> TeamServices { get; set; }
}
