/*
 * Result kind for a service detail, number or text, from 1.
 */
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Shared.AppEnums;

public enum ServiceDetailResultType
{
    [Display(Name = "عدد")] Number = 1,
    [Display(Name = "متن")] Text = 2
}
