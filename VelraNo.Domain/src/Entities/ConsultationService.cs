using VelraNo.Domain.Common;

namespace VelraNo.Domain.Entities;

/// <summary>
/// A consultation service that doctors give and invoices bill.
/// </summary>
public class ConsultationService : BaseEntity
{
    public Guid UniqeId { get; set; } = Guid.NewGuid();
    public string Title { get; set; }
    public bool Enabled { get; set; } = true;
}
