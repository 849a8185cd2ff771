using VelraNo.Domain.Common;

namespace VelraNo.Domain.Entities.SalePrescriptionFactors;

/// <summary>
/// The prescription behind a sale factor; its sales count in the overviews once it is finalized
/// (SalePrescriptionFactorStatusEnum).
/// </summary>
public class SalePrescriptionFactor : BaseCenterEntity
{
    public int SalePrescriptionFactorStatusId { get; set; }
}
