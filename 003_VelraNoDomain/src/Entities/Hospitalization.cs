using VelraNo.Domain.Common;

namespace VelraNo.Domain.Entities;

/// <summary>
/// A patient's hospitalization that a reception belongs to; the receipts reports date such
/// receptions by its save date.
/// </summary>
public class Hospitalization : BaseEntity
{
    public DateTime SaveDate { get; set; }
}
