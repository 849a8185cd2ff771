using System.ComponentModel.DataAnnotations;

namespace VelraNo.Shared.AppEnums;

/// <summary>
/// The period over which a device's visit count is set.
/// </summary>
public enum VisitIntervalType
{
    [Display(Name = "روزانه")] Daily = 0,
    [Display(Name = "هفتگی")] Weekly = 1,
    [Display(Name = "ماهانه")] Monthly = 2
}
