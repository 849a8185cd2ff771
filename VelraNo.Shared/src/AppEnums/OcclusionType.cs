/*
 * Occlusion class I, II or III, held as 1, 2 and 3.
 */
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Shared.AppEnums;

public enum OcclusionType
{
    [Display(Name = "کلاس I")] ClassOne = 1,
    [Display(Name = "کلاس II")] ClassTwo = 2,
    [Display(Name = "کلاس III")] ClassThree = 3
}
