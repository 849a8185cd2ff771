/*
 * Unit for measuring device use, from seconds to hours or a count of shots.
 */
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Shared.AppEnums;

public enum ServiceDeviceConsumptionUnitType
{
    [Display(Name = "ثانیه")] Second = 1,
    [Display(Name = "دقیقه")] Minute = 2,
    [Display(Name = "ساعت")] Hour = 3,
    /// <summary>
    /// Shot counts uses rather than time, unlike the three units before it.
    /// </summary>
    [Display(Name = "شات")] Shot = 4
}
