using System.ComponentModel.DataAnnotations;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Application.DTOs.Requests.GeneralHealthInfoCategory;

public class CreateGeneralHealthInfoCategoryDto
{
    /// <summary>
    /// Name has a length cap but no Required, so null passes validation.
    /// </summary>
    [MaxLength(150)] public string Name { get; set; }

    /// <summary>
    /// در فرم پذیرش
    /// در فرم شرح حال
    /// </summary>
    public GeneralHealthInfoCategoryType Type { get; set; }

    /// <summary>
    /// تک برگه
    /// چند برگه
    /// </summary>
    public GeneralHealthInfoDisplayMode DisplayMode { get; set; }
}
