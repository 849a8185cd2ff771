using System.ComponentModel.DataAnnotations;

namespace VelraNo.Shared.AppEnums;

/// <summary>
/// Whether a cheque in the accounting API was received by the center or paid out by it.
/// </summary>
public enum AccountingCheckType
{
    [Display(Name = "دریافتی")] Received = 1,
    [Display(Name = "پرداختی")] Paid = 2
}
