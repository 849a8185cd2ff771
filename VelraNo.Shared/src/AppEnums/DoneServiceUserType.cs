using System.ComponentModel.DataAnnotations;

namespace VelraNo.Shared.AppEnums;

/// <summary>
/// Who a done service's user row is for.
/// </summary>
public enum DoneServiceUserType
{
    [Display(Name = "پزشک")] Doctor = 1,
    [Display(Name = "دستیار")] Assistant = 2
}

/// <summary>
/// Whether a done service's result was delivered.
/// </summary>
public enum DoneServiceUserDeliveryStatus
{
    [Display(Name = "ناتمام")] InComplete = 1,
    [Display(Name = "تحویل شده")] Delivery = 2
}
