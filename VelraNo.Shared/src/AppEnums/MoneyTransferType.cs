/*
 * Source and destination of a money transfer between bank, cash desk and accounting object
 * (تفصیلی), numbered 1 to 7.
 */
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Shared.AppEnums;

public enum MoneyTransferType
{
    [Display(Name = "بانک به بانک")] BankToBank = 1,
    [Display(Name = "بانک به صندوق")] BankToCacheDesk = 2,
    [Display(Name = "صندوق به صندوق")] CacheDeskToCacheDesk = 3,
    /// <summary>
    /// The name reads CacheDeskToBak. It is the cash desk to bank direction, value 4.
    /// </summary>
    [Display(Name = "صندوق به بانک")] CacheDeskToBak = 4,
    [Display(Name = "تفصیلی به بانک")] AccountingObjectToBank = 5,
    [Display(Name = "بانک به تفصیلی")] BankToAccountingObject = 6,
    [Display(Name = "تفصیلی به تفصیلی")] AccountingObjectToAccountingObject = 7
}
