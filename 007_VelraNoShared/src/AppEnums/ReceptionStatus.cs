using System.ComponentModel.DataAnnotations;

namespace VelraNo.Shared.AppEnums;

/// <summary>
/// Progress runs in numeric order from 1 to 4; 5 to 7 are the visit states the admin dashboard counts.
/// </summary>
public enum ReceptionStatus
{
    [Display(Name = "اقدام نشده")] NotStarted = 1,
    [Display(Name = "درحال تکمیل")] InProcess = 2,
    [Display(Name = "تکمیل شده")] Completed = 3,
    [Display(Name = "چاپ شده")] Printed = 4,
    [Display(Name = "ویزیت شده")] Active = 5,
    [Display(Name = "در انتظار ویزیت")] Occupied = 6,
    [Display(Name = "لغو شده")] Cancel = 7
}
