using VelraNo.Domain.Common;

namespace VelraNo.Domain.Entities.AccountingObjects;

/// <summary>
/// A supplementary insurer's tariff for one material insurance amount from EffectiveDate on: unit
/// price, the basic insurer's actual share, the shares and the coverage coefficient (in percent).
/// </summary>
public class SupplementInsuranceShareAmount : BaseCenterEntity
{
    public int SupplementInsuranceId { get; set; }
    public int MaterialInsuranceAmountId { get; set; }
    public DateTime EffectiveDate { get; set; }
    public long UnitPrice { get; set; }
    public long ActualAmount { get; set; }
    public long InsuranceShareAmount { get; set; }
    public long UserShareAmount { get; set; }
    public decimal Coefficient { get; set; }
}
