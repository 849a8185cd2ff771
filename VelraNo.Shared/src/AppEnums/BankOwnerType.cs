using System.ComponentModel.DataAnnotations;

namespace VelraNo.Shared.AppEnums;

/// <summary>
/// Says which owner id of a bank row applies: organization, state, city, clinic or office.
/// </summary>
public enum BankOwnerType
{
    [Display(Name = "ارگان")] ArganBanks = 1,
    [Display(Name = "استان")] StateBanks = 2,
    [Display(Name = "شهر")] CityBanks = 3,
    [Display(Name = "کلینیک")] ClinicBanks = 4,
    [Display(Name = "مطب")] OfficineBanks = 5
}
