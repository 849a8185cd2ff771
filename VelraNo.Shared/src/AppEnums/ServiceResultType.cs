/*
 * Marks a service result entry as an answer or a comment.
 */
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Shared.AppEnums;

public enum ServiceResultType
{
    [Display(Name = "جواب")] Answer = 1,
    [Display(Name = "توضیحات")] Comment = 2
}
