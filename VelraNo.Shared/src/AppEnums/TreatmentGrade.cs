using System.ComponentModel.DataAnnotations;

namespace VelraNo.Shared.AppEnums;

/// <summary>
/// Grade numbers match the roman numerals in the labels.
/// </summary>
public enum TreatmentGrade
{
    [Display(Name = "گرید I")] One = 1,
    [Display(Name = "گرید II")] Two = 2,
    [Display(Name = "گرید III")] Three = 3
}
