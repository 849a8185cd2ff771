/*
 * Whether a service device belongs to the center or is rented.
 */
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Shared.AppEnums;

public enum ServiceDeviceType
{
    [Display(Name = "مرکز")] Center = 1,
    [Display(Name = "اجاره")] Rental = 2
}
