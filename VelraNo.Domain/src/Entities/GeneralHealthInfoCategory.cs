/*
 * A named category of up to 150 characters with a category type and a display mode, both enum
 * values.
 */
using VelraNo.Domain.Common;
using VelraNo.Shared.AppEnums;
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Domain.Entities;

public class GeneralHealthInfoCategory : BaseCenterEntity
{
    [MaxLength(150)]
    public string Name { get; set; } = default!;
    public GeneralHealthInfoCategoryType Type { get; set; }
    public GeneralHealthInfoDisplayMode DisplayMode { get; set; }
}
