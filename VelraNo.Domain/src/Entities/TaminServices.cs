using VelraNo.Domain.Common;

namespace VelraNo.Domain.Entities;

/// <summary>
/// An insurance service entry that team services are linked to.
/// </summary>
public class TaminServices : BaseEntity
{
    [MaxLength(500)]
    public string Title { get; set; }
    [MaxLength(100)]
    public string Code { get; set; }
    public ICollection<TeamServiceTaminServices> TeamServiceTaminServices { get; set; }
}
