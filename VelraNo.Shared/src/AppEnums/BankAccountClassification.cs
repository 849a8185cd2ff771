using System.ComponentModel.DataAnnotations;

namespace VelraNo.Shared.AppEnums;

/// <summary>
/// Values 1 and 2: whether the account holder is a natural or a legal person.
/// </summary>
public enum BankAccountClassification
{
    [Display(Name = "حقیقی")] Natural = 1,
    [Display(Name = "حقوقی")] Legal = 2
}
