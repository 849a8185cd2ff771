/*
 * Membership tiers from 0 to 3. Bronze is 0, so default(MembershipLevelEnum) is Bronze.
 */
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Shared.AppEnums;

public enum MembershipLevelEnum
{
    [Display(Name = "برنزی")] Bronze = 0,
    [Display(Name = "نقره ای")] Silver = 1,
    [Display(Name = "طلایی")] Golden = 2,
    [Display(Name = "VIP")] VIP = 3
}
