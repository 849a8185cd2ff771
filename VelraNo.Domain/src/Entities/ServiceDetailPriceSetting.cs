/*
 * Per-service price limits for a center; each amount is optional, and null means no value is set.
 */
using VelraNo.Domain.Common;

namespace VelraNo.Domain.Entities;

public class ServiceDetailPriceSetting : BaseCenterEntity
{
    public int ServiceDetailId { get; set; }
    
    public long? MaxDiscountAmount { get; set; }
    public long? IncreasableAmount { get; set; }
    public long? DeductibleAmount { get; set; }
}
