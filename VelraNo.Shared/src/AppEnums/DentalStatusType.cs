/*
 * Each tooth state gets a fixed number and a Persian label, read through the DataAnnotations
 * Display attribute.
 */
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Shared.AppEnums;

/// <summary>
/// State of one tooth; values 1 to 6.
/// </summary>
public enum DentalStatusType
{
    [Display(Name = "سالم")] Healthy = 1,
    [Display(Name = "پوسیده")] Decayed = 2,
    [Display(Name = "پر شده")] Filled = 3,
    /// <summary>
    /// Missing is labelled as an extracted tooth.
    /// </summary>
    [Display(Name = "کشیده شده")] Missing = 4,
    [Display(Name = "عصب کشی شده")] RootCanal = 5,
    [Display(Name = "روکش")] Crown = 6
}
