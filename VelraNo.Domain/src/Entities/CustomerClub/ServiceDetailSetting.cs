/*
 * Customer-club settings for one service detail in an office or clinic: a score, whether it is
 * discountable and an optional maximum discount percent.
 */
using VelraNo.Domain.Common;

namespace VelraNo.Domain.Entities.CustomerClub;

public class ServiceDetailSetting : BaseCenterEntity
{
    public int ServiceDetailId { get; set; }
    public decimal Score { get; set; }
    public bool IsDiscountable { get; set; }
    public decimal? MaxDiscountPercent { get; set; }

    public ServiceDetail ServiceDetail { get; set; }
}
