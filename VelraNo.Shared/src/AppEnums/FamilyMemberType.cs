using System.ComponentModel.DataAnnotations;

namespace VelraNo.Shared.AppEnums;

/// <summary>
/// How a family member is related to the parent user.
/// </summary>
public enum FamilyMemberType
{
    [Display(Name = "همسر")] Spouse = 1,
    [Display(Name = "فرزند")] Child = 2,
    [Display(Name = "پدر")] Father = 3,
    [Display(Name = "مادر")] Mother = 4
}
