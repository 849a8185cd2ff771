using VelraNo.Domain.Common;

namespace VelraNo.Domain.Entities;

/// <summary>
/// A named island (region) of the teeth that treatment areas and images are tagged with.
/// </summary>
public class TeethIslandType : BaseCenterEntity
{
    [MaxLength(200)]
    public string Title { get; set; }
}
