/*
 * Shift periods numbered 1 to 4, with on-call as 4.
 */
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Shared.AppEnums;

public enum ShiftType
{
    [Display(Name = "صبح")] Morning = 1,

    [Display(Name = "عصر")] Evening = 2,

    [Display(Name = "شب")] Night = 3,

    [Display(Name = "آنکال")] OnCall = 4
}
