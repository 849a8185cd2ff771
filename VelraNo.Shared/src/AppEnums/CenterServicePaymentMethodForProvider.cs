using System.ComponentModel.DataAnnotations;

namespace VelraNo.Shared.AppEnums;

/// <summary>
/// How a doctor's or assistant's share of a center service is paid; Irregular is valued when the
/// service is received.
/// </summary>
public enum CenterServicePaymentMethodForProvider
{
    [Display(Name = "درصدی")] Percentage = 1,
    [Display(Name = "مبلغ ثابت")] Amount = 2,
    [Display(Name = "نامنظم")] Irregular = 3,
    [Display(Name = "مشاوره")] Counseling = 4
}
