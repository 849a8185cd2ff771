using VelraNo.Domain.Common;

namespace VelraNo.Domain.Entities;

/// <summary>
/// A named patient level defined per center.
/// </summary>
public class PationtLevel : BaseCenterEntity
{
    [MaxLength(200)]
    public string Title { get; set; }
}
