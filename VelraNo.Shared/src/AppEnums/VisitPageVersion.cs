/*
 * Visit page layouts, each valued by the number in its name, such as 1404.
 */
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Shared.AppEnums;

public enum VisitPageVersion
{
    [Display(Name = "نسخه 1400")]
    V1400 = 1400,
    [Display(Name = "نسخه 1404")]
    V1404 = 1404,
    [Display(Name = "نسخه 1405")]
    V1405 = 1405,
}
