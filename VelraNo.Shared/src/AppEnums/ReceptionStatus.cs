using System.ComponentModel.DataAnnotations;

namespace VelraNo.Shared.AppEnums;

/// <summary>
/// Progress runs in numeric order from 1 to 4; a cancelled reception is 7.
/// </summary>
public enum ReceptionStatus
{
    [Display(Name = "اقدام نشده")] NotStarted = 1,
    [Display(Name = "درحال تکمیل")] InProcess = 2,
    [Display(Name = "تکمیل شده")] Completed = 3,
    [Display(Name = "چاپ شده")] Printed = 4,
    [Display(Name = "لغو شده")] Cancel = 7
}
