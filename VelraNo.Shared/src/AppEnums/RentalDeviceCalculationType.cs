/*
 * Rental device charge unit, per day or per hour, numbered from 1.
 */
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Shared.AppEnums;

public enum RentalDeviceCalculationType
{
    [Display(Name = "روزانه")] PerDay = 1,
    [Display(Name = "ساعتی")] PerHour = 2
}
