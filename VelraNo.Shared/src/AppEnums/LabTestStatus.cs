/*
 * Lab test states, each shown with a Persian label. Values 1 to 6 run in declaration order, and
 * Canceled and RepeatRequired follow as 7 and 8.
 */
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Shared.AppEnums;

public enum LabTestStatus
{
    [Display(Name = "در انتظار نمونه‌گیری")]
    PendingSampling = 1,

    [Display(Name = "نمونه‌گیری شده")] Sampled = 2,

    [Display(Name = "ثبت جواب")] Answered = 3,

    [Display(Name = "تأیید مسئول بخش")]
    DepartmentHeadConfirmation = 4,

    [Display(Name = "تأیید مسئول فنی")]
    LabHeadConfirmation = 5,

    [Display(Name = "آماده چاپ")] ReadyForPrint = 6,

    /// <summary>
    /// Canceled and RepeatRequired come after ReadyForPrint in number, so comparing by value alone
    /// does not separate them from progress states.
    /// </summary>
    [Display(Name = "لغو شده")] Canceled = 7,

    [Display(Name = "نیاز به تکرار")]
    RepeatRequired = 8
}
