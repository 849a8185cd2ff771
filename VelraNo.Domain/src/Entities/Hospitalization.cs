using VelraNo.Domain.Common;

namespace VelraNo.Domain.Entities;

/// <summary>
/// A patient's hospitalization that a reception belongs to; the receipts reports date such
/// receptions by the date it was saved (its CreateDate).
/// </summary>
public class Hospitalization : BaseEntity
{
}
