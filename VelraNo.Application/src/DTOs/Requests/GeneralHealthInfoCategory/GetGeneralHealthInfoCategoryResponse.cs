using System.ComponentModel.DataAnnotations;
using VelraNo.Application.Extensions;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Application.DTOs.Requests.GeneralHealthInfoCategory;

public class GetGeneralHealthInfoCategoryResponse
{
    public int Id { get; set; }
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

    /// <summary>
    /// Computed on each read from the enum value, so it always matches Type and DisplayMode.
    /// </summary>
    public string TypeName => Type.GetDisplayName();
    public string DisplayModeName => DisplayMode.GetDisplayName();
}
