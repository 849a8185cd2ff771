/*
 * Gender codes start at 1, so a default zero value matches no member.
 */
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Shared.AppEnums;

public enum Gender
{
    [Display(Name = "مرد")] Male = 1,
    [Display(Name = "زن")] Female = 2
}
