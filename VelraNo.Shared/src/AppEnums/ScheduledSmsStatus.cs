using System.ComponentModel.DataAnnotations;

namespace VelraNo.Shared.AppEnums;

/// <summary>
/// Whether a scheduled SMS batch is sending.
/// </summary>
public enum ScheduledSmsStatus
{
    [Display(Name = "متوقف")] Stop = 0,
    [Display(Name = "در حال ارسال")] Start = 1
}
