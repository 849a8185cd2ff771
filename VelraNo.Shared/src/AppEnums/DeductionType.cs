using System.ComponentModel.DataAnnotations;

namespace VelraNo.Shared.AppEnums;

/// <summary>
/// Kind of a salary deduction defined by the center.
/// </summary>
public enum DeductionType
{
    [Display(Name = "بیمه")] Insurance = 1,
    [Display(Name = "مالیات")] Tax = 2
}
