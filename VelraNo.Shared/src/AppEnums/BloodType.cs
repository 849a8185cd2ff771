/*
 * Numbers the groups 1 to 8, each positive before its negative, with the group as written for its
 * Display name.
 */
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Shared.AppEnums;

/// <summary>
/// The eight ABO and Rh blood groups.
/// </summary>
public enum BloodType
{
    /// <summary>
    /// Starting at 1 leaves 0, the default of an unset value, matching no group.
    /// </summary>
    [Display(Name = "A+")] APositive = 1,
    [Display(Name = "A-")] ANegative = 2,
    [Display(Name = "B+")] BPositive = 3,
    [Display(Name = "B-")] BNegative = 4,
    [Display(Name = "AB+")] ABPositive = 5,
    [Display(Name = "AB-")] ABNegative = 6,
    [Display(Name = "O+")] OPositive = 7,
    [Display(Name = "O-")] ONegative = 8
}
