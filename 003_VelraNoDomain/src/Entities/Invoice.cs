using VelraNo.Domain.Common;

namespace VelraNo.Domain.Entities;

/// <summary>
/// An invoice issued for a reception.
/// </summary>
public class Invoice : BaseEntity
{
    public int ReceptionId { get; set; }
    public Reception Reception { get; set; }
    public long Amount { get; set; }
}
