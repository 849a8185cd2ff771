/*
 * Tooth kind, numbered 1 to 3. Bayby keeps that spelling.
 */
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Shared.AppEnums;

public enum ToothType
{
    [Display(Name = "شیری")] Bayby = 1,
    [Display(Name = "دائمی")] Permanent = 2,
    /// <summary>
    /// The third kind is labeled computational, not a physical tooth.
    /// </summary>
    [Display(Name = "محاسباتی")] Computational = 3
}
