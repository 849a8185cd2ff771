/*
 * Date sort direction for a list, descending as 1 and ascending as 2.
 */
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Shared.AppEnums;

public enum OrderListType
{
    [Display(Name = "تاریخ,نزولی")] DescendingDate = 1,
    [Display(Name = "تاریخ,صعودی")] AscendingDate = 2
}
