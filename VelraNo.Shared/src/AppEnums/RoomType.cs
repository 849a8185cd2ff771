/*
 * Room kinds. Doctor, valued 1, is currently the only member.
 */
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Shared.AppEnums;

public enum RoomType
{
    [Display(Name = "پزشک")] Doctor = 1
}
