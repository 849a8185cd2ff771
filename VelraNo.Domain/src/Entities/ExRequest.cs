using VelraNo.Domain.Common;

namespace VelraNo.Domain.Entities;

/// <summary>
/// A request of services outside the reception's own (paid as "other price"), with its items.
/// </summary>
public class ExRequest : BaseCenterEntity
{
    public int ReceptionId { get; set; }
    public Reception Reception { get; set; }
    public List<ExRequestItem> Items { get; set; } = new();
}

/// <summary>
/// One service of an outside request with the other price paid for it and refunded.
/// </summary>
public class ExRequestItem : BaseEntity
{
    public int ExRequestId { get; set; }
    public int ServiceDetailId { get; set; }
    public long OtherPricePaid { get; set; }
    public long OtherPriceRefundment { get; set; }
}
