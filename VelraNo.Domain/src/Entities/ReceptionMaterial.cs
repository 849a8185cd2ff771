using VelraNo.Domain.Common;

namespace VelraNo.Domain.Entities;

/// <summary>
/// A material recorded on a reception and sold later through a sale factor; Count is what is still
/// left to sell.
/// </summary>
public class ReceptionMaterial : BaseEntity
{
    public int ReceptionId { get; set; }
    public Reception Reception { get; set; }
    public int MaterialInsuranceAmountId { get; set; }
    public decimal Count { get; set; }
}
