using System.ComponentModel.DataAnnotations;

namespace VelraNo.Shared.AppEnums;

/// <summary>
/// The unit in which a device's pre-schedule days reach into the future.
/// </summary>
public enum MaxFutureSchedulingType
{
    [Display(Name = "روز")] Day = 0,
    [Display(Name = "هفته")] Week = 1,
    [Display(Name = "ماه")] Month = 2
}
