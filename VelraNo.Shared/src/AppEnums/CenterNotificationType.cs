using System.ComponentModel.DataAnnotations;

namespace VelraNo.Shared.AppEnums;

/// <summary>
/// Kind of a notice a center shows its users.
/// </summary>
public enum CenterNotificationType
{
    [Display(Name = "اطلاع رسانی")] Information = 1,
    [Display(Name = "هشدار")] Warning = 2
}
