/*
 * POS device providers, numbered 1 to 4, each with a Persian display label.
 */
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Shared.AppEnums;

public enum PosDeviceType
{
    [Display(Name = "پارسیان")] Parsian = 1,
    [Display(Name = "به پرداخت")] BehPardakht = 2,
    /// <summary>
    /// The label for Sep also carries the provider's longer name.
    /// </summary>
    [Display(Name = "سامان کیش (سِپ)")] Sep = 3,
    [Display(Name = "ایندکس")] Index = 4
}
