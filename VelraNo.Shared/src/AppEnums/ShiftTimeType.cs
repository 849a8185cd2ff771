/*
 * Who or what a shift time belongs to, numbered 1 to 5, covering staff roles as well as services
 * and devices.
 */
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Shared.AppEnums;

public enum ShiftTimeType
{
    [Display(Name = "پزشک")] Doctor = 1,

    [Display(Name = "دستیار")] Assistant = 2,

    [Display(Name = "منشی")] Secretary = 3,

    [Display(Name = "خدمت")] Service = 4,

    [Display(Name = "دستگاه")] Device = 5
}
