using VelraNo.Domain.Common;

namespace VelraNo.Domain.Entities;

/// <summary>
/// The country of a patient who is not an Iranian citizen, with the accounting detail ids its
/// patients are booked under.
/// </summary>
public class Country : BaseEntity
{
    [MaxLength(100)]
    public string Name { get; set; }
    public long? TafsiliId { get; set; }
    public long? TightId { get; set; }
}
