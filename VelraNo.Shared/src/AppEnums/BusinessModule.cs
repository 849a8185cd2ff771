using System.ComponentModel.DataAnnotations;

namespace VelraNo.Shared.AppEnums;

/// <summary>
/// The business whose sale is posted to the accounting server: a pharmacy or a treatment center.
/// </summary>
public enum BusinessModule
{
    [Display(Name = "مرکز درمانی")] Center = 1,
    [Display(Name = "داروخانه")] Pharmacy = 2
}
