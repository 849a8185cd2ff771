using System.ComponentModel.DataAnnotations;

namespace VelraNo.Shared.AppEnums;

/// <summary>
/// The state of an accounting document sent to the accounting API: confirmed by its creator, or
/// complete once nothing more is added to it.
/// </summary>
public enum AccountDocumentStatus
{
    [Display(Name = "تایید شده")] Confirmed = 1,
    [Display(Name = "تکمیل شده")] Complete = 2,
    [Display(Name = "موقت")] Temperory = 3,
    [Display(Name = "گواهی شده")] Certificated = 4,
    [Display(Name = "دائم")] Permanent = 5,
    [Display(Name = "قطعی")] IsFinal = 6
}
