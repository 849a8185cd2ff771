using VelraNo.Domain.Common;

namespace VelraNo.Domain.Entities;

/// <summary>
/// A named variable of a team service.
/// </summary>
public class ObjectionVariable : BaseCenterEntity
{
    [MaxLength(500)]
    public string Title { get; set; }
    public int TeamServiceId { get; set; }
    public TeamService TeamService { get; set; }
}
