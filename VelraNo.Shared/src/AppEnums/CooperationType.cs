using System.ComponentModel.DataAnnotations;

namespace VelraNo.Shared.AppEnums;

/// <summary>
/// How the staff member who did a service works with the center.
/// </summary>
public enum CooperationType
{
    [Display(Name = "دستیار کارمند")] EmployeeAssistant = 1
}
