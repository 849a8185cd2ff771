/*
 * Week days with Persian labels, valued like System.DayOfWeek, so Sunday is 0.
 */
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Shared.AppEnums;

public enum WeekDays
{
    /// <summary>
    /// Saturday is declared first but holds 6, so casting DayOfWeek.Saturday (6) lands here and
    /// sorting by value starts at Sunday.
    /// </summary>
    [Display(Name = "شنبه")]
    Saturday = 6,

    [Display(Name = "یکشنبه")]
    Sunday = 0,

    [Display(Name = "دوشنبه")]
    Monday = 1,

    [Display(Name = "سه شنبه")]
    Tuesday = 2,

    [Display(Name = "چهارشنبه")]
    Wednesday = 3,

    [Display(Name = "پنجشنبه")]
    Thursday = 4,

    [Display(Name = "جمعه")]
    Friday = 5
}
