/*
 * Shared folder kinds. Assistant, valued 1, is the only member.
 */
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Shared.AppEnums;

public enum SharedFolderType
{
    [Display(Name = "دستیار")] Assistant = 1
}
