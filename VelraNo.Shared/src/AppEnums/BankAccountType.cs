using System.ComponentModel.DataAnnotations;

namespace VelraNo.Shared.AppEnums;

/// <summary>
/// Values 1 to 3; a Sharing (تسهیمی) account needs a Sheba number.
/// </summary>
public enum BankAccountType
{
    [Display(Name = "جاری")] Current = 1,
    [Display(Name = "پس انداز")] Saving = 2,
    [Display(Name = "تسهیمی")] Sharing = 3
}
