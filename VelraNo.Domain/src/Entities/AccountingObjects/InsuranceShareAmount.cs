using VelraNo.Domain.Common;

namespace VelraNo.Domain.Entities.AccountingObjects;

/// <summary>
/// A basic insurer's tariff for one material insurance amount from EffectiveDate on.
/// </summary>
public class InsuranceShareAmount : BaseCenterEntity
{
    public int InsuranceId { get; set; }
    public int MaterialInsuranceAmountId { get; set; }
    public DateTime EffectiveDate { get; set; }
    public long UnitPrice { get; set; }
    public long UserShareAmount { get; set; }
}
