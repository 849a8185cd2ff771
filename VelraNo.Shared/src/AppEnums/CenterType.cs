using System.ComponentModel.DataAnnotations;

namespace VelraNo.Shared.AppEnums;

/// <summary>
/// Which kind of center a center id names: a doctor's office or a clinic.
/// </summary>
public enum CenterType
{
    [Display(Name = "مطب")] Office = 1,
    [Display(Name = "درمانگاه")] Clinic = 2
}
