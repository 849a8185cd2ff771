/*
 * Where a dental item sits. Values 1 to 4 are quadrants and 5 to 7 cover a whole jaw or both jaws.
 */
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Shared.AppEnums;

public enum ToothLocation
{
    [Display(Name = "بالا - راست")] TopRight = 1,
    [Display(Name = "بالا - چپ")] TopLeft = 2,
    [Display(Name = "پایین - راست")] BottomRight = 3,
    [Display(Name = "پایین - چپ")] BottomLeft = 4,
    /// <summary>
    /// From here on the values name whole jaws, not quadrants.
    /// </summary>
    [Display(Name = "فک بالا")] Top = 5,
    [Display(Name = "فک پایین ")] Bottom = 6,
    [Display(Name = "فک بالا و پایین")] Both = 7
}
