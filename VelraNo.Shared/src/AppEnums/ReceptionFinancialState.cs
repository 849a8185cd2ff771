/*
 * Settlement state of a reception, ordered from fully settled (1) to not settled (3).
 */
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Shared.AppEnums;

public enum ReceptionFinancialState
{
    [Display(Name = "تسویه کامل")] CompleteSettlement = 1,
    [Display(Name = "تسویه ناتمام")] IncompleteSettlement = 2,
    [Display(Name = "تسویه نشده")] NotSettled = 3
}
