/*
 * Categories a general health info item can belong to, numbered 1 to 3. A default zero matches
 * none of them.
 */
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Shared.AppEnums;

public enum GeneralHealthInfoCategoryType
{
    [Display(Name = "بیماران")] Patient = 1,
    [Display(Name = "خدمات")] Service = 2,
    [Display(Name = "معاینه")] Visit = 3
}
