using VelraNo.Domain.Common;
using VelraNo.Shared.AppEnums;
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Domain.Entities.CenterService;

/// <summary>
/// عملکرد پـزشکان(سهم بندی بر اساس دندان)
/// </summary>
public class CenterServiceDetailTeeth : BaseEntity
{
    /// <summary>
    /// Owning center service; each row adds one tooth rule to it.
    /// </summary>
    public int CenterServiceDetailId { get; set; }

    // تعیین دندان های در حال درمان در صورت خالی بودن شماره هر دندان دندانهای قراردادی اعمال می گردد
    public char? Number { get; set; }

    // برای هر دندان تخصیص جایگاه فک که شامل پایین, بالا , چپ , راست                         
    [Required]
    [Range(1, 7)]
    public ToothLocation Location { get; set; }

    // برای هر دندان تعیین شکل که شامل سالم , ترمیم شده و درمان ریشه شده   
    [Required]
    [Range(1, 3)]
    public ToothType Type { get; set; }

    public CenterServiceDetail CenterServiceDetail { get; set; }
}
