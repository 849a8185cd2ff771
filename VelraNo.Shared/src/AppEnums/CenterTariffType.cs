using System.ComponentModel.DataAnnotations;

namespace VelraNo.Shared.AppEnums;

/// <summary>
/// Kind of a center tariff: the main price list, or one whose services carry a plain price and no
/// K prices.
/// </summary>
public enum CenterTariffType
{
    [Display(Name = "اصلی")] Main = 0,
    [Display(Name = "بدون دستک")] NonK = 1
}
