/*
 * Marks an image as taken before or after, numbered from 1.
 */
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Shared.AppEnums;

public enum ImageType
{
    [Display(Name = "قبل")] Before = 1,
    [Display(Name = "بعد")] After = 2
}
